// Stand-in for the native PluginManager plugin (ads, store, notifications, remote settings, Game
// Center): not the vendor's code; written from the callers in src/, it records and prints what it
// is asked ("[PluginManager] <line>").
//
// Settings file: the environment variable PARKIT_PM_SETTINGS names it (read on first use, again
// after Reset). One "kind.KEY=VALUE" a line; blank lines and lines starting with '#' are skipped:
//   remote._GAME_END_GAME_AD_INTERVAL=3     -> GetRemoteParameter("_GAME_END_GAME_AD_INTERVAL")
//   local.appId=123456789                   -> GetLocalParameter("appId")
//   price.noAdsIAP=$1.99                    -> Store.GetInappFormattedPrice("noAdsIAP")
// No variable or no file: every parameter is "" and every price "-".
//
// Host side: VideoAvailable, NextVideoOutcome steer the answers; Popups, ScheduledNotifications,
// InterstitialsShown, BannerShown... are the records; Reset() clears all of it (and the event
// subscribers) between tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Valtanix.Native;

public static class PluginManager
{
    public enum VideoOutcome { Success, Cancel, Fail }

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
    public static readonly List<string> Popups = new List<string>();                    // "title / message"
    public static readonly List<(string message, DateTime when)> ScheduledNotifications = new List<(string, DateTime)>();
    public static readonly List<string> InterstitialsShown = new List<string>();        // variants
    public static string LastPopup => Popups.Count > 0 ? Popups[Popups.Count - 1] : null;
    public static bool BannerShown { get; private set; }
    public static bool AdsBlocked { get; private set; }
    /// <summary>Set by BlockAdsAfterBuyingInapp; UnlockAllAds does not clear it.</summary>
    public static bool NoAdsForever { get; private set; }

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
        Popups.Clear(); ScheduledNotifications.Clear(); InterstitialsShown.Clear();
        BannerShown = AdsBlocked = NoAdsForever = IsPluginManagerReady = false;
        gameState = PMGameState.Lobby; settings = null;
        Store.Clear();
    }

    internal static void Record(string line)
    {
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
        Record("store page: " + appId);
    }

    public static void LogAnalyticsEvent(string eventName, Dictionary<string, string> parameters)
    {
        Record("analytics: " + eventName + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}");
    }

    // ---- the store ----
    /// <summary>In-app purchases. Answers unpaid: BuyInapp fails, RestoreInapps finds nothing.</summary>
    public sealed class PMStore
    {
        public event Action InitPurchasesSucceeded;
#pragma warning disable CS0414, CS0067 // never raised here: init and restore do not fail, nothing is paid
        public event Action InitPurchasesFailed;
        public event Action<string, IPurchaseArgs> PurchaseSucceeded;
        public event Action<string> PurchaseFailed;
        public event Action RestorePurchasesSucceeded;
        public event Action RestorePurchasesFailed;
#pragma warning restore CS0414, CS0067

        internal void Clear()
        {
            InitPurchasesSucceeded = null; InitPurchasesFailed = null; PurchaseSucceeded = null;
            PurchaseFailed = null; RestorePurchasesSucceeded = null; RestorePurchasesFailed = null;
        }

        public void InitInapps(string[] ids)
        {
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
            Record("store buy: " + id + " -> unpaid");
            PurchaseFailed?.Invoke(id);
        }

        public void RestoreInapps()
        {
            Record("store restore: nothing");
            RestorePurchasesSucceeded?.Invoke();
        }
    }
}
