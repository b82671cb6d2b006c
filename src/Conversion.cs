/*
 * Formats amounts such as gold into short strings with unit suffixes. FloatCompare is true when a
 * is at least b.
 */
using System.Globalization;

public static class Conversion
{
    static readonly string[] units = { "K", "M", "B", "T", "aa", "bb", "cc", "dd", "ee", "ff", "gg", "hh" };

    // 999 -> "999", 1500 -> "1.50K", 2345678 -> "2.35M" (two decimals, rounded)
    public static string StringUnit(float num)
    {
        // Values below 1000, negatives included, are truncated toward zero, so 999.9 prints 999.
        if (num < 1000)
        {
            return ((long)num).ToString();
        }
        double v = num;
        int u = -1;
        // The threshold is 999.995 rather than 1000, so anything that would round to 1000.00 moves
        // up a unit. 999999 becomes 999.999 after one division, divides again and prints 1.00M. u
        // stops at the last unit.
        while (v >= 999.995 && u < units.Length - 1)
        {
            v /= 1000;
            u++;
        }
        return v.ToString("F2", CultureInfo.InvariantCulture) + units[u];
    }

    public static bool FloatCompare(float a, float b)
    {
        return a >= b;
    }
}
