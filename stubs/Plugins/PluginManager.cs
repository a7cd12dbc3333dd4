// Stand-in for the native PluginManager plugin (ads, store, notifications, remote settings, Game
// Center): not the vendor's code; written from the callers in src/, it records and prints what it
// is asked ("[PluginManager] <line>", the same line kept in PluginManager.Log).
//
// Settings file: the environment variable PARKIT_PM_SETTINGS names it (read on first use, again
// after Reset). One "kind.KEY=VALUE" a line; blank lines and lines starting with '#' are skipped:
//   remote._GAME_END_GAME_AD_INTERVAL=3     -> GetRemoteParameter("_GAME_END_GAME_AD_INTERVAL")
//   local.appId=123456789                   -> GetLocalParameter("appId")
//   price.noAdsIAP=$1.99                    -> Store.GetInappFormattedPrice("noAdsIAP")
// No variable or no file: every parameter is "" and every price "-".
//
// Host side: VideoAvailable, NextVideoOutcome, Store.PayNextPurchase steer the answers; Log,
// Popups, ScheduledNotifications, InterstitialsShown, AnalyticsEvents, BannerShown... are the
// records; Reset() clears all of it (and the event subscribers) between tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Valtanix.Native;

public static class PluginManager
{
    public enum VideoOutcome { Success, Cancel, Fail }

    /// <summary>Name of the environment variable that names the settings file.</summary>
    public const string SettingsVariable = "PARKIT_PM_SETTINGS";

    // ---- events the game subscribes to ----
    public static event Action PluginManagerIsReadyEvent;
    public static event Action VideoWatchedWithSuccessEvent;
    public static event Action FailWhileWathchingVideoEvent;
    public static event Action VideoWatchingCancelledEvent;
    public static event Action<string> InterstitialDisplayedEvent;
#pragma warning disable CS0414, CS0067 // never raised here: the stand-in has no ad clicks
    public static event Action<string> InterstitialClickedEvent;
#pragma warning restore CS0414, CS0067

    // ---- host-set behaviour ----
    /// <summary>What IsAnyVideoAdAvaileable answers (a video shown while false fails).</summary>
    public static bool VideoAvailable = true;
    /// <summary>How the next rewarded video ends; back to Success after one video.</summary>
    public static VideoOutcome NextVideoOutcome = VideoOutcome.Success;

    // ---- records ----
    public static readonly List<string> Log = new List<string>();
    public static readonly List<string> Popups = new List<string>();                    // "title / message"
    public static readonly List<(string message, DateTime when)> ScheduledNotifications = new List<(string, DateTime)>();
    public static readonly List<string> InterstitialsShown = new List<string>();        // variants
    public static readonly List<(string name, Dictionary<string, string> parameters)> AnalyticsEvents =
        new List<(string, Dictionary<string, string>)>();
    public static string LastPopup => Popups.Count > 0 ? Popups[Popups.Count - 1] : null;
    public static bool BannerShown { get; private set; }
    public static bool PushRegistered { get; private set; }
    public static bool AdsBlocked { get; private set; }
    /// <summary>Set by BlockAdsAfterBuyingInapp; UnlockAllAds does not clear it.</summary>
    public static bool NoAdsForever { get; private set; }
    public static string LastStoreAppId { get; private set; }

    public static bool IsPluginManagerReady { get; private set; }
    public static PMStore Store { get; } = new PMStore();

    static PMGameState gameState = PMGameState.Lobby;
    static Dictionary<string, string> settings;

    /// <summary>Clears every record, flag, subscriber and the loaded settings (host, between tests).</summary>
    public static void Reset()
    {
        PluginManagerIsReadyEvent = null; VideoWatchedWithSuccessEvent = null; FailWhileWathchingVideoEvent = null;
        VideoWatchingCancelledEvent = null; InterstitialDisplayedEvent = null; InterstitialClickedEvent = null;
        VideoAvailable = true; NextVideoOutcome = VideoOutcome.Success;
        Log.Clear(); Popups.Clear(); ScheduledNotifications.Clear(); InterstitialsShown.Clear(); AnalyticsEvents.Clear();
        BannerShown = PushRegistered = AdsBlocked = NoAdsForever = IsPluginManagerReady = false;
        LastStoreAppId = null; gameState = PMGameState.Lobby; settings = null;
        Store.Clear();
    }

    internal static void Record(string line)
    {
        Log.Add(line);
        UnityEngine.Debug.Log("[PluginManager] " + line);
    }

    // ---- start, state, parameters ----
    public static void StartPluginManager()
    {
        bool wasReady = IsPluginManagerReady;
        IsPluginManagerReady = true;
        Record("started");
        if (!wasReady) PluginManagerIsReadyEvent?.Invoke();
    }

    public static void SetGameState(PMGameState state) => gameState = state;
    public static PMGameState GetGameState() => gameState;
    public static bool IsInReview() => false;

    public static string GetRemoteParameter(string key) => Setting("remote." + key);
    public static string GetLocalParameter(string key) => Setting("local." + key);

    internal static string Setting(string key)
    {
        if (settings == null) settings = LoadSettings();
        return settings.TryGetValue(key, out string value) ? value : string.Empty;
    }

    static Dictionary<string, string> LoadSettings()
    {
        var result = new Dictionary<string, string>();
        string path = Environment.GetEnvironmentVariable(SettingsVariable);
        if (string.IsNullOrEmpty(path)) return result;
        if (!File.Exists(path)) { Record("settings file not found: " + path); return result; }
        foreach (string raw in File.ReadAllLines(path))
        {
            string line = raw.Trim();
            int eq = line.IndexOf('=');
            if (line.Length == 0 || line[0] == '#' || eq <= 0) continue;
            result[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
        }
        return result;
    }

    // ---- rewarded videos ----
    public static bool IsAnyVideoAdAvaileable(string variant, bool cacheIfNeeded) => VideoAvailable;

    public static void ShowVideoForCoin(string variant, bool cacheIfNeeded)
    {
        VideoOutcome outcome = VideoAvailable ? NextVideoOutcome : VideoOutcome.Fail;
        NextVideoOutcome = VideoOutcome.Success;
        Record("video: " + variant + " -> " + outcome);
        if (outcome == VideoOutcome.Success) VideoWatchedWithSuccessEvent?.Invoke();
        else if (outcome == VideoOutcome.Cancel) VideoWatchingCancelledEvent?.Invoke();
        else FailWhileWathchingVideoEvent?.Invoke();
    }

    // ---- interstitials and banners ----
    public static void CacheAdWithVariant(string variant) => Record("cache interstitial: " + variant);

    public static void ShowCachedAdWithVariant(string variant)
    {
        if (AdsBlocked || NoAdsForever) { Record("interstitial blocked: " + variant); return; }
        InterstitialsShown.Add(variant);
        Record("interstitial: " + variant);
        InterstitialDisplayedEvent?.Invoke(variant);
    }

    /// <summary>Blocks interstitials and banners (hides a shown banner) until UnlockAllAds.</summary>
    public static void BlockAllAds()
    {
        AdsBlocked = true; BannerShown = false;
        Record("ads blocked");
    }

    public static void UnlockAllAds()
    {
        AdsBlocked = false;
        Record(NoAdsForever ? "ads unlocked (no-ads purchase still blocks)" : "ads unlocked");
    }

    public static void BlockAdsAfterBuyingInapp()
    {
        NoAdsForever = true; BannerShown = false;
        Record("ads blocked for good (purchase)");
    }

    public static void ShowBanner()
    {
        if (AdsBlocked || NoAdsForever) { Record("banner blocked"); return; }
        BannerShown = true;
        Record("banner shown");
    }

    public static void HideBanner()
    {
        BannerShown = false;
        Record("banner hidden");
    }

    // ---- popups, notifications, Game Center, store page, analytics ----
    public static void ShowPopup(string title, string message, string button)
    {
        Popups.Add(title + " / " + message);
        Record("popup: " + title + " / " + message);
    }

    public static void RegisterPush()
    {
        PushRegistered = true;
        Record("push registered");
    }

    public static void ScheduleGameNotification(string message, DateTime when)
    {
        ScheduledNotifications.Add((message, when));
        Record("notification at " + when.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + ": " + message);
    }

    public static void ClearGameNotifications()
    {
        ScheduledNotifications.Clear();
        Record("notifications cleared");
    }

    public static bool GameCenterIsSignedIn() => false;
    public static void GameCenterLogIn() => Record("game center log in (stays signed out)");
    public static void GameCenterLogOut() => Record("game center log out");

    public static void DisplayAppInStore(string appId)
    {
        LastStoreAppId = appId;
        Record("store page: " + appId);
    }

    public static void LogAnalyticsEvent(string eventName, Dictionary<string, string> parameters)
    {
        var copy = parameters == null ? new Dictionary<string, string>() : new Dictionary<string, string>(parameters);
        AnalyticsEvents.Add((eventName, copy));
        Record("analytics: " + eventName + " {" + string.Join(", ", copy.Select(p => p.Key + "=" + p.Value)) + "}");
    }

    // ---- the store ----
    /// <summary>In-app purchases. Answers unpaid: BuyInapp fails unless a test set PayNextPurchase.</summary>
    public sealed class PMStore
    {
        public event Action InitPurchasesSucceeded;
#pragma warning disable CS0414, CS0067 // never raised here: init and restore do not fail
        public event Action InitPurchasesFailed;
        public event Action<string, IPurchaseArgs> PurchaseSucceeded;
        public event Action<string> PurchaseFailed;
        public event Action RestorePurchasesSucceeded;
        public event Action RestorePurchasesFailed;
#pragma warning restore CS0414, CS0067

        /// <summary>Set by a test: the next BuyInapp pays (then it is cleared).</summary>
        public bool PayNextPurchase;
        public readonly List<string> InitializedIds = new List<string>();
        /// <summary>Ids paid in this run (RestoreInapps hands them on again).</summary>
        public readonly List<string> Purchased = new List<string>();

        internal void Clear()
        {
            InitPurchasesSucceeded = null; InitPurchasesFailed = null; PurchaseSucceeded = null;
            PurchaseFailed = null; RestorePurchasesSucceeded = null; RestorePurchasesFailed = null;
            PayNextPurchase = false; InitializedIds.Clear(); Purchased.Clear();
        }

        public void InitInapps(string[] ids)
        {
            foreach (string id in ids) if (!InitializedIds.Contains(id)) InitializedIds.Add(id);
            Record("store init: " + string.Join(", ", ids));
            InitPurchasesSucceeded?.Invoke();
        }

        public string GetInappFormattedPrice(string id)
        {
            string price = Setting("price." + id);
            return price.Length > 0 ? price : "-";
        }

        public void BuyInapp(string id)
        {
            bool pay = PayNextPurchase;
            PayNextPurchase = false;
            Record("store buy: " + id + (pay ? " -> paid" : " -> unpaid"));
            if (!pay) { PurchaseFailed?.Invoke(id); return; }
            if (!Purchased.Contains(id)) Purchased.Add(id);
            PurchaseSucceeded?.Invoke(id, new PurchaseArgs(id));
        }

        public void RestoreInapps()
        {
            Record("store restore: " + (Purchased.Count == 0 ? "nothing" : string.Join(", ", Purchased)));
            foreach (string id in Purchased.ToArray()) PurchaseSucceeded?.Invoke(id, new PurchaseArgs(id));
            RestorePurchasesSucceeded?.Invoke();
        }
    }
}
