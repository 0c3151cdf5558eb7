// Stand-in for the BelviNia TJ ad/payment/analytics SDK: analytics calls are recorded and logged,
// ads show nothing (a rewarded ad counts as watched unless a test skips it), payments answer unpaid
// unless a test says so.
using System;
using System.Collections.Generic;
using UnityEngine;
using BelviNia.TJAndroid;
using BelviNia.TJAndroid.Ads;

public class TJSDKBase
{
    static TJSDKBase instance;

    public static TJSDKBase Instance { get { return instance ?? (instance = new TJSDKBase()); } }

    public List<string> Events = new List<string>();
    public int RateCount;
    bool paidForTest;
    bool incentSkippedForTest;

    // Only a test may make payments succeed.
    public void SetPaidForTest(bool paid) { paidForTest = paid; }

    // A test may have the rewarded ad skipped.
    public void SetIncentSkippedForTest(bool skipped) { incentSkippedForTest = skipped; }

    void Record(string entry)
    {
        Events.Add(entry);
        Debug.Log("[TJSDK] " + entry);
    }

    // ---- analytics ----

    public void AnalyzeEvent(string eventId, Dictionary<string, string> data = null)
    {
        string extra = "";
        if (data != null) foreach (var kv in data) extra += " " + kv.Key + "=" + kv.Value;
        Record(eventId + extra);
    }

    public void AnalyzeEventBegin(string eventId) { Record("begin " + eventId); }
    public void AnalyzeEventEnd(string eventId) { Record("end " + eventId); }

    public void AnalyzeEconomy(string item, string count, string price)
    {
        Record("economy " + item + " " + count + " " + price);
    }

    public void AnalyzePay(string money, string item, string count)
    {
        Record("pay " + money + " " + item + " " + count);
    }

    // ---- ads ----

    public AdLocation.AdLocState GetAdLocState()
    {
        return TJMain.Instance.Initialized ? AdLocation.AdLocState.Open : AdLocation.AdLocState.UnInit;
    }

    public void ShowInsert(Action<bool> callback = null, BelviNia.TJIOS.CallBackInfo info = null)
    {
        Debug.Log("[TJSDK] interstitial (nothing shown)");
        if (callback != null) callback(false);
    }

    public void ShowBanner(Action<bool> callback = null)
    {
        Debug.Log("[TJSDK] banner (nothing shown)");
        if (callback != null) callback(false);
    }

    public void CloseBanner() { Debug.Log("[TJSDK] close banner"); }

    public void RemoveAd() { Debug.Log("[TJSDK] ads removed"); }

    public void ShowIncent(Action<bool> callback)
    {
        Debug.Log("[TJSDK] rewarded ad " + (incentSkippedForTest ? "skipped (test)" : "counted as watched"));
        if (callback != null) callback(!incentSkippedForTest);
    }

    // ---- payment and rating ----

    public void PayAndroid(string payId, string name, string description, Action<bool> callback)
    {
        Debug.Log("[TJSDK] pay " + payId + " " + name + ": " + (paidForTest ? "paid (test)" : "unpaid"));
        if (callback != null) callback(paidForTest);
    }

    public void RateGame(BelviNia.Rate.RateApp.Channel channel)
    {
        RateCount++;
        Debug.Log("[TJSDK] rate on " + channel);
    }
}

namespace BelviNia.TJAndroid
{
    public class TJMain
    {
        static TJMain instance;
        public static TJMain Instance { get { return instance ?? (instance = new TJMain()); } }

        public bool Initialized { get; private set; }

        public void Init(string appId, Action<bool> callback)
        {
            Initialized = true;
            Debug.Log("[TJSDK] init " + appId);
            if (callback != null) callback(true);
        }
    }
}

namespace BelviNia.TJAndroid.Ads
{
    public class AdLocation
    {
        public enum AdLocState { UnInit, Loading, Open, Close }
    }
}

namespace BelviNia.TJAndroid.TJMiniAd
{
    public class LockAds
    {
        public void Init(string[] channels) { }
    }
}

// Namespaces the game only imports.
namespace BelviNia.TJAndroid.Details { public static class TJDetails { } }
namespace BelviNia.TJAndroid.Analytics { public static class TJAnalytics { } }
namespace BelviNia.TJAndroid.PayCenter { public static class TJPayCenter { } }
namespace BelviNia.TJAndroid.Api { public static class TJApi { } }
namespace BelviNia.TJAndroid.Login { public static class TJLogin { } }

namespace BelviNia.TJIOS
{
    public class CallBackInfo { }
}

namespace BelviNia.Rate
{
    public class RateApp
    {
        public enum Channel { qihoo }
    }
}
