// Device and ad-plugin stand-in: the Android activity behind UnityPlayer.currentActivity. Its ad
// answers reach the GameObject "YomobGame" as UnitySendMessage does, one per frame, never in the frame of the call.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class UnityPlayer
    {
        public static readonly UnityPlayerActivity currentActivity = new UnityPlayerActivity();
    }

    public class UnityPlayerActivity
    {
        class Runner : MonoBehaviour
        {
            internal UnityPlayerActivity activity;
            void Update() { activity.Deliver(); }
        }
        readonly Queue<(string, float)> answers = new Queue<(string, float)>();
        Runner runner;
        bool loading, loaded;

        public void initLog(string name, string channel, string logId) { Debug.Log("Log init " + name + " " + channel + " " + logId); }
        public void setDebug(string debug) { Debug.Log("Debug mode '" + debug + "'"); }
        public void markPoint(string point) { Debug.Log("Log event " + point); }
        public void showSingleToast(string text) { Debug.Log("Toast: " + text); }
        public int getOsVersion() { return System.Environment.OSVersion.Version.Major; }
        public bool isReady(string type) { return type == "video" && loaded; }

        public void initAdAndLoad(string appId, string appName, string rewardId)
        {
            Debug.Log("Ad init " + appId + " " + appName + " " + rewardId);
            Load();
        }

        public void showAd(string type)
        {
            if (!isReady(type)) { Send("OnAdError"); return; }
            loaded = false;
            Debug.Log("Ad: playing rewarded video");
            Send("OnAdShow");
            Send("OnAdClose");
            Load();
        }

        void Load()
        {
            if (loading) return;
            loading = true;
            Send("OnRewardLoaded");
        }

        void Send(string message)
        {
            if (runner == null)
            {
                var go = new GameObject("[AdPlugin]");
                go.hideFlags = HideFlags.HideAndDontSave;
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
                runner.activity = this;
            }
            answers.Enqueue((message, Time.unscaledTime));
        }

        void Deliver()
        {
            if (answers.Count == 0 || answers.Peek().Item2 >= Time.unscaledTime) return;
            var message = answers.Dequeue().Item1;
            if (message == "OnRewardLoaded") { loading = false; loaded = true; }
            var go = GameObject.Find("YomobGame");
            if (go != null) go.SendMessage(message, "video");
        }
    }
}
