/*
 * Static helpers that convert between DateTime and millisecond Unix-style stamps strings, measured
 * from 1970-01-01 converted to local time. Each conversion logs its result.
 */
using System;
using UnityEngine;
public class TimeStamps : MonoBehaviour {
    //时间戳转为C#格式时间
    public static DateTime StampToDateTime(string timeStamp)
    {
        DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        // 日志精确到毫秒
        long lTime = long.Parse(timeStamp + "0000");
        TimeSpan toNow = new TimeSpan(lTime);
        Debug.Log("\n 当前时间为：" + dateTimeStart.Add(toNow).ToString("yyyy/MM/dd HH:mm:ss:ffff"));
        Debug.Log("当前时间:  " + dateTimeStart.Add(toNow).Year + "年  " + dateTimeStart.Add(toNow).Month + "月" + dateTimeStart.Add(toNow).Day + "日  " + dateTimeStart.Add(toNow).Hour + "时 " + dateTimeStart.Add(toNow).Minute + "分  " + dateTimeStart.Add(toNow).Millisecond + "秒");
        return dateTimeStart.Add(toNow);
    }


    //DateTime时间格式转换为Unix时间戳格式
    public static string DateTimeToStamp(DateTime now)
    {
        System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));

        // 日志精确到毫秒
        long t = (long)(now - startTime).TotalMilliseconds;
        Debug.Log("\n 当前 时间戳为：" + t);

        return t.ToString();
    }

    public static string DateTimeToStampDelay(DateTime now,long Millisecond)
    {
        System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));

        // 日志精确到毫秒
        long t = (long)(now - startTime).TotalMilliseconds + Millisecond;
        Debug.Log("\n 当前 时间戳为：" + t);

        return t.ToString();
    }
}
