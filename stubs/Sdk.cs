// Stand-ins for the TGSDK ad SDK, the TTT analytics SDK and the MultiHaptic plugin: each call is logged.
using UnityEngine;

namespace Together
{
    public static class TGSDK
    {
        public static void SetDebugModel(bool debug) { Debug.Log("TGSDK.SetDebugModel " + debug); }
        public static void Initialize(string appId) { Debug.Log("TGSDK.Initialize " + appId); }
    }
}

public static class TTT
{
    public static void TTInit(string appid, string channel, string appname) { Debug.Log("TTT.TTInit " + appid + " " + channel + " " + appname); }
    public static void startFetchADTestConf() { Debug.Log("TTT.startFetchADTestConf"); }
    public static void UploadPurchase(string type, string name, int price, bool success)
    {
        Debug.Log("TTT.UploadPurchase " + type + " " + name + " " + price + " " + success);
    }
}

public static class MultiHaptic
{
    public static void HapticLight() { Debug.Log("Haptic light"); }
    public static void HapticHeavy() { Debug.Log("Haptic heavy"); }
}
