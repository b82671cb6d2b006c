/*
 * Bridge from C# to Java methods on the Android activity for ads, logging, toasts and event
 * points, with static callbacks for ad events. Init creates a hidden object that survives scene
 * loads and caches UnityPlayer.currentActivity. Every call except GetOsVersion checks that cached
 * object first, so off Android they do nothing and IsReady returns false. Each method in the ad
 * region forwards its string to the matching static callback when one is set.
 */
using UnityEngine;

public class YomobGame : MonoBehaviour
{
    /// <summary>
    /// Type keys passed to the Java showAd and isReady methods.
    /// </summary>
    public static string VIDEO = "video"; //视频插屏
    public static string INTERSTITIAL = "interstitial"; //纯插屏
    public static string BANNER = "banner"; //横幅
    private static YomobGame instance;

    public static System.Action<string> OnAdShowCallback;
    public static System.Action<string> OnAdCloseCallback;
    public static System.Action<string> OnAdClickCallback;
    public static System.Action<string> OnAdFailedCallback;
    public static System.Action<string> OnRewardLoadedCallBack;

    private static AndroidJavaObject _AndroidJavaObject;
    private static AndroidJavaClass _AndroidJavaClass;

    public static YomobGame Instance
    {
        get { return instance; }
    }

    //安卓初始化
    public static void Init()
    {
        // This guard ensures repeated Init calls create only one object and fetch the activity
        // once.
        if (_AndroidJavaClass == null)
        {
            var go = new GameObject("YomobGame");
            go.hideFlags = HideFlags.HideAndDontSave;
            // The object survives scene loads. The AddComponent below runs Awake at once, so
            // Instance is set before Init returns.
            DontDestroyOnLoad(go);
            //添加脚本
            go.AddComponent<YomobGame>();
            _AndroidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            _AndroidJavaObject = _AndroidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
        }
    }

    void Awake()
    {
        instance = this;
    }

    //初始化日志
    public void initLog(string name, string channel, string logId)
    {
        if (_AndroidJavaObject != null)
        {
            _AndroidJavaObject.Call("initLog", name, channel, logId);
        }
    }

    //初始化广告
    public void initAd(string appId, string appName, string rewardId)
    {
        if (_AndroidJavaObject != null)
        {
            _AndroidJavaObject.Call("initAdAndLoad", appId, appName, rewardId);
        }
    }

    /// <summary>
    /// 是否准备
    /// </summary>
    /// <param name="type">广告类型</param>
    public static bool IsReady(string type)
    {
        if (_AndroidJavaObject == null)
            return false;
        return _AndroidJavaObject.Call<bool>("isReady", type);
    }

    /// <summary>
    /// 设置调试模式
    /// </summary>
    public static void SetDebug(bool debug)
    {
        if (_AndroidJavaObject != null)
        {
            _AndroidJavaObject.Call("setDebug", debug ? "yes" : "");
        }
    }

    public static void MarkPoint(string points)
    {
        // Logs to the Unity console on every platform before forwarding.
        Debug.Log(points);
        if (_AndroidJavaObject != null)
        {
            _AndroidJavaObject.Call("markPoint", points);
        }
    }

    public static void ShowToast(string msg)
    {
    }

    public static void ShowSingleToast(string text) {
        if (_AndroidJavaObject != null) {
            _AndroidJavaObject.Call("showSingleToast", text);
        }
    }

    /// <summary>
    /// 调用广告
    /// </summary>
    /// <param name="type">视频插屏,纯插屏,横幅</param>
    public void ShowAd(string type)
    {
        if (_AndroidJavaObject != null)
        {
            _AndroidJavaObject.Call("showAd", type);
        }
    }

    /// <summary>
    /// 获取系统版本号
    /// </summary>
    public static int GetOsVersion()
    {
        return _AndroidJavaObject.Call<int>("getOsVersion");
    }
    #region ad

    public void OnAdShow(string msg)
    {
        if (OnAdShowCallback != null)
        {
            OnAdShowCallback(msg);
        }
    }

    /// <summary>
    /// Reaches the handler that TTADManager.AutoShowReward installs, which grants the reward and
    /// refreshes couldShow.
    /// </summary>
    public void OnAdClose(string msg)
    {
        if (OnAdCloseCallback != null)
        {
            OnAdCloseCallback(msg);
        }
    }

    public void OnAdClick(string msg)
    {
        if (OnAdClickCallback != null)
        {
            OnAdClickCallback(msg);
        }
    }

    public void OnAdError(string msg)
    {
        if (OnAdFailedCallback != null)
        {
            OnAdFailedCallback(msg);
        }
    }

    public void OnRewardLoaded(string msg)
    {
        if (OnRewardLoadedCallBack != null)
        {
            OnRewardLoadedCallBack(msg);
        }
    }
    #endregion
}
