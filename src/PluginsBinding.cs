/*
 * Connects the game to the native plugin layer. It starts PluginManager, wires its store, video
 * and interstitial events to game controllers, and keeps a bought no-ads product in force. Start
 * subscribes after short real-time delays and then initializes in-app products with retries;
 * PMIsReady finishes setup once the plugin layer reports ready. Rewarded videos go through
 * ShowVideo, which mutes audio, freezes time, shows a waiting board and records bonusType, so the
 * success, failure or cancel callback can route the reward and restore play. A 10-second coroutine
 * closes the waiting board if no callback arrives.
 */
using Bindings;
using Valtanix.Native;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PluginsBinding : MonoBehaviour
{
    /// <summary>
    /// Filled lazily by the Instance getter.
    /// </summary>
    private static PluginsBinding instance;

    public Action OnRequestToShowInterstitialAd;
    public Action OnClickedBackInterstitialAd;
    
    public enum BonusType
    {
        none = -1,
        continueGame = 0,
        addCoins = 1,
        doubleCoins = 2,
    };

    /// <summary>
    /// Indexed by (int)BonusType, so entries 0, 1 and 2 belong to continueGame, addCoins and
    /// doubleCoins; all three use the "GAME" variant.
    /// </summary>
    private string[] videoVariants = { "GAME", "GAME", "GAME" };
    private BonusType bonusType = BonusType.none;

    /// <summary>
    /// Each value is a position in inAppId and debugPricesForEditor, so a new product needs an
    /// entry in both arrays at the same index.
    /// </summary>
    public enum ProductName {
        noAds, //0
    };
    
    public GameObject editorEndGameAdTest;

    private string[] inAppId = {
        "noAdsIAP",
    };
    private string[] debugPricesForEditor = {
        "$1.99",
    };
    
    public UnityEngine.UI.Text[] priceTexts;
    public UnityEngine.UI.Text[] priceTexts2;
    public UnityEngine.UI.Text[] priceTexts3;

    /// <summary>
    /// Set while a rewarded video is pending, which makes later ShowVideo calls skip starting
    /// another video; every video callback clears it.
    /// </summary>
    bool waitForVideoOrOfferWallResponse = false;
    bool isInReview = false;
    bool inappsInitialized;
    bool restoringInapps;


    /// <summary>
    /// Tri-state cache for showDebugLog: -1 means not read yet, then 1 or 0 depending on
    /// Debug.isDebugBuild.
    /// </summary>
    private int _showDebugLog = -1;
    public GameObject debugObject;

    public GameObject[] noAdsObjectsToDisableAfterRemovingAds;
    public GameObject[] objectToDisableInReview;
    public GameObject restorePurchaseButtonObject;
    public Text restorePurchaseButtonTxt;
    public Text restorePurchaseButtonTxtShadow;

    int adsInterstitialCounter = 0;
    int adsRewardCounter = 0;
    DateTime lastAdDay;
    public bool noAds;
    public bool safeRateMePopup;

    bool showVideoCorIsRunning;

    /// <summary>
    /// Set after a successful doubled-coins video; ShowInterstitialAd clears it and skips exactly
    /// one interstitial.
    /// </summary>
    public bool skipOneInterstitialAd;

    bool interstitialTempUnlockLevel = false;

    bool closeDailyBonusPopupOnHide;

    /// <summary>
    /// The board shown before the waiting board; HideWaitingScreen returns to it.
    /// </summary>
    public BoardManager.Board backFromWaitingScreen;
    
    /// <summary>
    /// Seconds of unscaled time after launch before level and game events push the Lobby state. It
    /// defaults to 30 and can be replaced by a remote parameter in PMIsReady.
    /// </summary>
    int FORCE_THE_INITIALIZATION_OF_ADVERTISERS_AFTER_GAME_LAUNCH_IN_SEC = 30;

    /// <summary>
    /// Searches the scene only while the cache is null. If no component exists it logs an error and
    /// returns null, and it searches again on the next access.
    /// </summary>
    public static PluginsBinding Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType(typeof(PluginsBinding)) as PluginsBinding;
                if (instance == null) {
                    Debug.LogError("[GalmeLor] PluginsBinding not found!");
                }
            }

            return instance;
        }
    }

    #region public methods
    public bool showDebugLog {
        get {
            if (_showDebugLog == -1) {
                if (Debug.isDebugBuild) {
                    _showDebugLog = 1;
                } else {
                    _showDebugLog = 0;
                }
            }
            return _showDebugLog == 1;
        }
    }

    /// <summary>
    /// Sets the flag and clears disableObjectOnHide on any GuiRectAnim before deactivating each
    /// listed object. It then tells PluginManager to block ads. Awake, Start and PMIsReady each
    /// call it when noAds is set, and repeated calls redo the same work.
    /// </summary>
    void EnableNoAds() {
        noAds = true;
        for (int i = 0; i < noAdsObjectsToDisableAfterRemovingAds.Length; i++) {
            GuiRectAnim guiRectAnim = noAdsObjectsToDisableAfterRemovingAds[i].GetComponent<GuiRectAnim>();
            if (guiRectAnim != null) {
                guiRectAnim.disableObjectOnHide = false; 
            }            
            noAdsObjectsToDisableAfterRemovingAds[i].SetActive(false);
        }
        PluginManager.BlockAllAds();
        PluginManager.BlockAdsAfterBuyingInapp();
    }

    void Awake() {
        debugObject.SetActive(false);
        restorePurchaseButtonObject.SetActive(false);
        // SuccessfulBuyProduct stores 1 under the key "nds", so a purchase from an earlier session
        // is applied here before any ad code runs.
        if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("nds", 0) == 1) {
            EnableNoAds();
        }
        editorEndGameAdTest.SetActive(false);

    }

    /// <summary>
    /// Waits 0.1 s of real time before and after starting PluginManager, then repeats EnableNoAds
    /// so the block calls reach a started plugin manager.
    /// </summary>
    IEnumerator Start() {
        yield return new WaitForSecondsRealtime(0.1f);

        PluginManager.StartPluginManager();
        yield return new WaitForSecondsRealtime(0.1f);
        if (noAds) {
            EnableNoAds();
        }

        // Review-only objects stay hidden until PMIsReady confirms the app is not in review.
        for (int i = 0; i < objectToDisableInReview.Length; i++) {
            objectToDisableInReview[i].SetActive(false);
        }
        // Covers both orders: the plugin layer may already be ready, or its ready event may fire
        // later.
        if (PluginManager.IsPluginManagerReady) {
            PMIsReady();
        } else {
            PluginManager.PluginManagerIsReadyEvent += PMIsReady;
        }
        

        PluginManager.Store.PurchaseSucceeded += PurchaseSuccessful;
        PluginManager.Store.PurchaseFailed += PurchaseFailed;

        PluginManager.VideoWatchedWithSuccessEvent += VideoWatchedWithSuccess;
        PluginManager.FailWhileWathchingVideoEvent += VideoWatchingFailed;
        PluginManager.VideoWatchingCancelledEvent += VideoWatchingCanceled;

        PluginManager.Store.RestorePurchasesSucceeded += HandleRestoreInappsSuccessfullEvent;
        PluginManager.Store.RestorePurchasesFailed += HandleRestoreInappsFailEvent;

        PluginManager.InterstitialDisplayedEvent += InterstitialDisplayedCallback;
        PluginManager.InterstitialClickedEvent += InterstitialClickedCallback;

        LevelManager.Instance.OnLevelLoadStarts += HandleLevelLoadingStart;

        GameManager.Instance.OnGameWin += HandleGameEnd;
        GameManager.Instance.OnGameOver += HandleGameEnd;

        GameManager.Instance.OnGameContinue += HandleLevelResume;

        GameManager.Instance.OnGameRun += HandleGameRun;

        LevelManager.Instance.OnLevelNextChunk += HandleLevelNextChunk;

        
        // Waits one frame before subscribing to store init events and requesting products.
        yield return 0;
        PluginManager.Store.InitPurchasesSucceeded += InitInappsSuccessfull;
        PluginManager.Store.InitPurchasesFailed += InitInappsFailed;
        InitializeInapps();
        
        // Calls InitializeInapps up to three more times, 5 s apart, and stops once
        // InitInappsSuccessfull has set inappsInitialized. In the worst case that is four requests
        // spread over about 15 s.
        for (int i = 0; i< 3; i++) {
            yield return new WaitForSecondsRealtime(5f);
            if (!inappsInitialized) {
                InitializeInapps();
            } else {
                break;
            }
        }
    }

    /// <summary>
    /// This handler and the three below push the Lobby state only after the threshold. With the
    /// default of 30, a level load at 12 s changes nothing, while one at 31 s calls
    /// SetPMState(Lobby).
    /// </summary>
    void HandleLevelLoadingStart() {
        if (Time.unscaledTime > FORCE_THE_INITIALIZATION_OF_ADVERTISERS_AFTER_GAME_LAUNCH_IN_SEC) {
            SetPMState(PMGameState.Lobby); //force PM initialization
        }
    }

    void HandleLevelResume() {
        if (Time.unscaledTime > FORCE_THE_INITIALIZATION_OF_ADVERTISERS_AFTER_GAME_LAUNCH_IN_SEC) {
            SetPMState(PMGameState.Lobby); //force PM initialization
        }
    }

    void HandleGameRun() {
        if (Time.unscaledTime > FORCE_THE_INITIALIZATION_OF_ADVERTISERS_AFTER_GAME_LAUNCH_IN_SEC) {
            SetPMState(PMGameState.Lobby); //force PM initialization
        }
    }

    void HandleLevelNextChunk() {
        if (Time.unscaledTime > FORCE_THE_INITIALIZATION_OF_ADVERTISERS_AFTER_GAME_LAUNCH_IN_SEC) {
            SetPMState(PMGameState.Lobby); //force PM initialization
        }
    }

    /// <summary>
    /// Calls made before the plugin layer is ready are dropped, not queued.
    /// </summary>
    public void SetPMState(PMGameState state) {
        if (PluginManager.IsPluginManagerReady) {
            PluginManager.SetGameState(state);
        }
    }

    /// <summary>
    /// Runs once the plugin layer is ready. It re-applies no-ads, shows the review-only objects
    /// when not in review, reads the advertiser threshold, caches an interstitial unless ads are
    /// removed, and may show the debug object.
    /// </summary>
    void PMIsReady()
    {
        if (noAds) {
            EnableNoAds();
        }
        if (!IsInReview())
        {
            for (int i = 0; i < objectToDisableInReview.Length; i++)
            {
                objectToDisableInReview[i].SetActive(true);
            }
        }

        string val = PluginManager.GetRemoteParameter("_GAME_FORCE_THE_INITIALIZATION_OF_ADVERTISERS_AFTER_GAME_LAUNCH_IN_SEC");
        // A value that fails int.Parse is logged and the previous threshold kept; "45" sets it to
        // 45 s.
        if (!string.IsNullOrEmpty(val)) {
            try {
                int intVal = int.Parse(val);
                FORCE_THE_INITIALIZATION_OF_ADVERTISERS_AFTER_GAME_LAUNCH_IN_SEC = intVal;
            } catch (Exception e) {
                Debug.LogError("[GalmeLor] exception by getting _GAME_FORCE_THE_INITIALIZATION_OF_ADVERTISERS_AFTER_GAME_LAUNCH_IN_SEC\n" + e.Message);
            }
        }

        if (!noAds) {
            CacheInterstitialAd();
        }

        val = PluginManager.GetRemoteParameter("_GAME_SHOW_DEBUG_INFO");
        // ToUpper makes the test ignore case, so "true" and "TRUE" both show the debug object.
        if (!string.IsNullOrEmpty(val) && val.ToUpper() == "TRUE") {
            debugObject.SetActive(true);
        }
    }
    #region video
    private void VideoWatchedWithSuccess() {
        VideoWatchedWithSuccess(0);
    }

    /// <summary>
    /// Closes the waiting board, unmutes audio, resumes time, then hands the reward to the
    /// controller chosen by the bonusType that ShowVideo recorded. With bonusType none, no reward
    /// is given.
    /// </summary>
    private void VideoWatchedWithSuccess(int val) {
        if (Instance.showDebugLog) {
            Debug.Log("[GalmeLor] VideoWatchedWithSuccess ::: bonusType = " + bonusType);
        }
        HideWaitingScreen();
        AudioListener.volume = 1;
        Time.timeScale = 1f;
        switch (bonusType) {
            case BonusType.continueGame:
                ContinueGameController.Instance.VideoAdWatchedSuccesfull();
                break;
            case BonusType.addCoins:
                ShopManager.Instance.AddCoinsForVideo();
                break;
            case BonusType.doubleCoins:
                ResultScreenController.Instance.DoubleCoinsSuccess();
                // A doubled-coins reward also suppresses the next interstitial.
                skipOneInterstitialAd = true;
                break;
        }
        BannerController.Instance.RefreshBanner(2f);

        // Reset so a late or duplicate callback cannot grant the same reward again.
        bonusType = BonusType.none;
        waitForVideoOrOfferWallResponse = false;
        // ShowVideo unlocked all ads, so users who removed ads are blocked again after every video
        // result.
        if(noAds) {
            PluginManager.BlockAllAds();
        }
        EventManager.Instance.TrackAdWatchEvent(EventManager.ActionType.finished, EventManager.Ad_Type.rewarded);
    }

    /// <summary>
    /// Tells the requesting controller that the video failed, clears bonusType, shows a "No Video"
    /// popup and restores audio, time and the previous board. CacheVideoAdAndShow also calls it
    /// after polling times out.
    /// </summary>
    private void VideoWatchingFailed() {
        if (Instance.showDebugLog) {
            Debug.Log("[GalmeLor] VideoWatchingFailed " + bonusType);
        }
        switch (bonusType) {
            case BonusType.continueGame:
                ContinueGameController.Instance.VideoAdFailedOrCancel();
                break;
            case BonusType.addCoins:
                ShopManager.Instance.VideoAdFailedOrCancel();
                break;
            case BonusType.doubleCoins:
                ResultScreenController.Instance.VideoAdFailedOrCancel();
                break;
        }
        bonusType = BonusType.none;
        PluginManager.ShowPopup("Sorry", "No Video At The Moment", "Ok");
        HideWaitingScreen();
        AudioListener.volume = 1;
        Time.timeScale = 1f;
        waitForVideoOrOfferWallResponse = false;
        if (noAds) {
            PluginManager.BlockAllAds();
        }
    }

    /// <summary>
    /// Same restore path as a failure, but with a popup asking for the whole video and a quit event
    /// sent to analytics.
    /// </summary>
    private void VideoWatchingCanceled() {
        if (Instance.showDebugLog) {
            Debug.Log("[GalmeLor] VideoWatchingCanceled " + bonusType);
        }
        HideWaitingScreen();
        AudioListener.volume = 1;
        Time.timeScale = 1f;
        switch (bonusType) {
            case BonusType.continueGame:
                ContinueGameController.Instance.VideoAdFailedOrCancel();
                break;
            case BonusType.addCoins:
                ShopManager.Instance.VideoAdFailedOrCancel();
                break;
            case BonusType.doubleCoins:
                ResultScreenController.Instance.VideoAdFailedOrCancel();
                break;
        }
        bonusType = BonusType.none;
        PluginManager.ShowPopup("Sorry", "You Need To Watch Whole Video", "Ok");
        waitForVideoOrOfferWallResponse = false;
        if (noAds) {
            PluginManager.BlockAllAds();
        }
        EventManager.Instance.TrackAdWatchEvent(EventManager.ActionType.quit, EventManager.Ad_Type.rewarded);
    }

    #endregion

    #region inapps

    /// <summary>
    /// Maps the store id to ProductName by its position in inAppId; "noAdsIAP" at index 0 gives
    /// ProductName.noAds. Ids not in the list are ignored, and the waiting board is hidden either
    /// way.
    /// </summary>
    void PurchaseSuccessful (string obj, IPurchaseArgs args)
    {
        
        HideWaitingScreen();
        for (int i = 0; i < inAppId.Length; i++)
        {
            if (obj.Equals(inAppId[i]))
            {
                SuccessfulBuyProduct((ProductName)i);
                break;
            }
        }
    }

    /// <summary>
    /// For noAds, ads are disabled now and the "nds" key is set so Awake applies it again after a
    /// restart.
    /// </summary>
    private void SuccessfulBuyProduct(ProductName product, bool logEvent = true)
    {
        switch (product) {
            case ProductName.noAds:
                EnableNoAds();
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("nds", 1);
                break;
            default:
                break;
        }
    }

   /// <summary>
   /// The popup appears for any failed id; only ids found in inAppId reach FailedBuyProduct.
   /// </summary>
   void PurchaseFailed (string obj)
    {
        PluginManager.ShowPopup("Purchase Failed", "Try Again Later", "Ok");
        for (int i = 0; i < inAppId.Length; i++)
        {
            if (obj.Equals(inAppId[i]))
            {
                FailedBuyProduct((ProductName)i);
                break;
            }
        }
        HideWaitingScreen();
    }

    private void FailedBuyProduct(ProductName product)
    {
        switch (product) {
            case ProductName.noAds:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Both restore callbacks clear the guard set by RestoreInapps and put back the button labels
    /// it changed.
    /// </summary>
    private void HandleRestoreInappsSuccessfullEvent() {
        restoringInapps = false;
        if (restorePurchaseButtonTxt != null) {
            restorePurchaseButtonTxt.text = "RESTORE PURCHASES";
        }
        if (restorePurchaseButtonTxtShadow != null) {
            restorePurchaseButtonTxtShadow.text = "RESTORE PURCHASES";
        }
    }
    private void HandleRestoreInappsFailEvent() {
        restoringInapps = false;
        if (restorePurchaseButtonTxt != null) {
            restorePurchaseButtonTxt.text = "RESTORE PURCHASES";
        }
        if (restorePurchaseButtonTxtShadow != null) {
            restorePurchaseButtonTxtShadow.text = "RESTORE PURCHASES";
        }
    }
    
    /// <summary>
    /// Unsubscribes so a response to a later retry does nothing. priceTexts2 and priceTexts3 are
    /// read with the same index i as priceTexts, so they must be at least as long as it. Each i is
    /// also cast to ProductName.
    /// </summary>
    void InitInappsSuccessfull()
    {
        inappsInitialized = true;
        PluginManager.Store.InitPurchasesSucceeded -= InitInappsSuccessfull;
        PluginManager.Store.InitPurchasesFailed -= InitInappsFailed;
        for (int i = 0; i < priceTexts.Length; i++) {
            if (priceTexts[i] != null) {
                priceTexts[i].text = GetInAppFormattedPrice((ProductName)i);
            }
            if (priceTexts2[i] != null) {
                priceTexts2[i].text = GetInAppFormattedPrice((ProductName)i);
            }
            if (priceTexts3[i] != null) {
                priceTexts3[i].text = GetInAppFormattedPrice((ProductName)i);
            }
        }        
    }

    void InitInappsFailed()
    {
    }

    /// <summary>
    /// Refills labels only when the first price label is empty, which is the state InitializeInapps
    /// leaves before init succeeds. priceTexts[0] must not be null, because its text is read
    /// directly.
    /// </summary>
    public void UpdatePricesForEmpty()
    {
        if (priceTexts.Length > 0 && priceTexts[0].text == string.Empty)
        {
            for (int i = 0; i < priceTexts.Length; i++)
            {
                if (priceTexts[i] != null)
                {
                    priceTexts[i].text = GetInAppFormattedPrice((ProductName)i);
                }
                if (priceTexts2[i] != null)
                {
                    priceTexts2[i].text = GetInAppFormattedPrice((ProductName)i);
                }
                if (priceTexts3[i] != null)
                {
                    priceTexts3[i].text = GetInAppFormattedPrice((ProductName)i);
                }
            }
        }
    }
    #endregion
    #region banners
    /// <summary>
    /// IsInReview returns true until the plugin layer is ready, so no banner shows before then.
    /// </summary>
    public void ShowBanner() {
        if (noAds || IsInReview()) {
            return;
        }
        
        PluginManager.ShowBanner();
    }

    public void HideBanner() {
        PluginManager.HideBanner();
    }

    #endregion

    /// <summary>
    /// A plugin layer that is not ready counts as in review, which keeps banners and review-only
    /// objects hidden.
    /// </summary>
    public bool IsInReview() {
        if (!PluginManager.IsPluginManagerReady) {
            return true;
        }
        return PluginManager.IsInReview();
    }

    /// <summary>
    /// bonus must be 0 to 2 to index videoVariants.
    /// </summary>
    public bool IsVideoAvailable(BonusType bonus) {
        return IsAnyVideoAdAvaileable(videoVariants[(int)bonus]);
    }

    /// <summary>
    /// The waiting board and bonusType are set on every call. If the plugin layer is not ready the
    /// method returns there, and the 10-second timeout closes the board. Otherwise it unlocks ads,
    /// mutes audio, freezes time, sets the Popup state and starts polling. While a video is
    /// pending, further calls only update the board and bonusType.
    /// </summary>
    public void ShowVideo(BonusType bonus) {
        ShowWaitingScreen();
        if (Instance.showDebugLog) {
            Debug.Log("[GalmeLor] ShowVideo ::: bonus = " + bonus + ", variant = " +videoVariants[(int)bonus]);
        }
        bonusType = bonus;
        if (!PluginManager.IsPluginManagerReady)
        {
            return;
        }
        if (!waitForVideoOrOfferWallResponse) {
            PluginManager.UnlockAllAds();
            AudioListener.volume = 0;
            Time.timeScale = 0;
            waitForVideoOrOfferWallResponse = true;
            SetPMState(PMGameState.Popup);
            StartCoroutine(CacheVideoAdAndShow(bonus));
        }
    }

    /// <summary>
    /// Polls about every 0.33 s of real time, since timeScale is 0. counter is tested before it is
    /// incremented, so the 17th failed check (counter 16 &gt; 15) gives up after 16 waits, about
    /// 5.3 s, and calls VideoWatchingFailed.
    /// </summary>
    System.Collections.IEnumerator CacheVideoAdAndShow(BonusType bonus) {
        int timeoutInSec = 5;
        int counter = 0;
        while (!IsVideoAvailable(bonus)) {                       
            if (counter++ > timeoutInSec * 3) {
                VideoWatchingFailed();
                yield break;  
            }          
            yield return new WaitForSecondsRealtime(0.33f);
        }
        PluginManager.ShowVideoForCoin(videoVariants[(int)bonus], true);

    }

    /// <summary>
    /// Sets timeScale to 0 as ShowVideo would; VideoWatchedWithSuccess then resets it to 1.
    /// </summary>
    void EditorVideoWatchedWithSuccessEvent() {
        Time.timeScale = 0;
        VideoWatchedWithSuccess();
    }

    public void RegisterPush() {
        PluginManager.RegisterPush();
    }

    /// <summary>
    /// Does nothing until the plugin layer is ready. If clearPrevious is set, existing
    /// notifications are cleared first. Only delays above 1 s are scheduled, so 0.5 clears without
    /// scheduling. Due times use local DateTime.Now.
    /// </summary>
    public void SetLocalNotification(float timeFromNowInSeconds, string message, bool clearPrevious = true) {
        if (showDebugLog) {
            Debug.Log("[GalmeLor] .....PluginManager.ScheduleGameNotification: timeFromNowInSeconds = " + timeFromNowInSeconds + ", System.DateTime.Now.AddSeconds( timeFromNowInSeconds ) " + System.DateTime.Now.AddSeconds( timeFromNowInSeconds ).ToLocalTime() + ", message = " + message + ", PM is ready: " + PluginManager.IsPluginManagerReady);
        }
        if (PluginManager.IsPluginManagerReady)
        {
            if (clearPrevious)
            {
                PluginManager.ClearGameNotifications();
            }
            if (timeFromNowInSeconds > 1)
            {
                if (showDebugLog)
                {
                    Debug.Log("[GalmeLor] <!>");
                }
                PluginManager.ScheduleGameNotification(message, System.DateTime.Now.AddSeconds(timeFromNowInSeconds));
            }
        }    
    }

    public void ClearLocalNotification() {
        if (showDebugLog)
        {
            Debug.Log("[GalmeLor] .....ClearLocalNotification");
        }
        if (PluginManager.IsPluginManagerReady) { 
            PluginManager.ClearGameNotifications();
        }
    }

    /// <summary>
    /// No network gives false before any other check; the editor always gives true; on a device the
    /// plugin is asked only when it is ready, and false is returned otherwise.
    /// </summary>
    private bool IsAnyVideoAdAvaileable(string variant = "GAME") {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            return false;
        }

        if (Application.isEditor) {
            return true;
        }
        bool available = false;
        if (PluginManager.IsPluginManagerReady) { 
            available = PluginManager.IsAnyVideoAdAvaileable(variant, true);
        }
        return available;
    }

    /// <summary>
    /// Stored in PlayerPrefs, so each read or write goes to PlayerPrefs and the value outlives the
    /// session.
    /// </summary>
    int playerCrashCounter {
        get {
            return PlayerPrefs.GetInt("playerCrashCounter", 0);
        } set {
            PlayerPrefs.SetInt("playerCrashCounter", value);
        }
    }

    #region interstitials

    public void HandleGameEnd() {
    }    

    /// <summary>
    /// Returns early when ads are removed, or once when skipOneInterstitialAd is set. The show call
    /// is wrapped in the Popup state and the previous state is restored after it. Invoke names
    /// CacheInterstitialAd by string to cache the next ad 0.25 s later, so renaming that method
    /// stops the re-cache without a compile error.
    /// </summary>
    public void ShowInterstitialAd() {
        if (noAds) {
            return;
        }
        if (skipOneInterstitialAd) {
            skipOneInterstitialAd = false;
            return;
        }
        PMGameState prevState = PluginManager.GetGameState();
        PluginManager.SetGameState(PMGameState.Popup);
        PluginManager.ShowCachedAdWithVariant("GAME");
        PluginManager.SetGameState(prevState);
        Invoke("CacheInterstitialAd", 0.25f);
    }

    /// <summary>
    /// Uses the same save, Popup and restore pattern around caching; it is skipped when ads are
    /// removed.
    /// </summary>
    public void CacheInterstitialAd() {
        if (noAds) {
            return;
        }
        PMGameState prevState = PluginManager.GetGameState();
        PluginManager.SetGameState(PMGameState.Popup);        
        PluginManager.CacheAdWithVariant("GAME");
        PluginManager.SetGameState(prevState);
    }

    void EditorDisableAdTest() {
        editorEndGameAdTest.SetActive(false);
    }

    #endregion
    /// <summary>
    /// The waiting board appears before the range check, so an index beyond inAppId logs an error
    /// and leaves the board for the 10-second timeout. A valid purchase answers through
    /// PurchaseSuccessful or PurchaseFailed.
    /// </summary>
    public void BuyProduct(ProductName product)
    {
        ShowWaitingScreen();
        if ((int)product >= inAppId.Length)
        {
            Debug.LogError("[GalmeLor] BuyProduct ::: product>=inAppId.Length ::: " + (int)product + " >= " + inAppId.Length + " ::: product = " + product);
            return;
        }
        PluginManager.Store.BuyInapp(inAppId[(int)product]);
        
    }

    /// <summary>
    /// The restoringInapps guard ignores taps while a restore is running; the restore callbacks
    /// clear it.
    /// </summary>
    public void RestoreInapps()
    {
        if (restoringInapps)
        {
            return;
        }
        ShowWaitingScreen();
        if (restorePurchaseButtonTxt != null) {
            restorePurchaseButtonTxt.text = "PROCESSING...";
        }
        if (restorePurchaseButtonTxtShadow != null) {
            restorePurchaseButtonTxtShadow.text = "PROCESSING...";
        }
        restoringInapps = true;
        PluginManager.Store.RestoreInapps();
    }

    public bool GameCenterIsSignedIn() {
        return PluginManager.GameCenterIsSignedIn();
    }

    public void GameCenterLogIn() {
        PluginManager.GameCenterLogIn();
    }

    public void GameCenterLogOut() {
        PluginManager.GameCenterLogOut();
    }

    /// <summary>
    /// The store page is opened with the id read from the local parameter "appId".
    /// </summary>
    public void OpenRateMe() {
        PluginManager.DisplayAppInStore(PluginManager.GetLocalParameter("appId"));
    }

    #endregion
    #region analytics interstitials
    /// <summary>
    /// Stored in PlayerPrefs, so the count carries over between sessions.
    /// </summary>
    int interstitialCounter {
        get {
            return PlayerPrefs.GetInt("interstitialCounter", 0);
        } set {
            PlayerPrefs.SetInt("interstitialCounter", value);
        }
    }
    /// <summary>
    /// Only every tenth display is sent to analytics: counts 10 and 20 send an event, counts 1 to 9
    /// send none.
    /// </summary>
    void InterstitialDisplayedCallback(string value)
    {
        AudioListener.volume = 1f;
        if (++interstitialCounter % 10 == 0) {
            EventManager.Instance.TrackAdWatchEvent(EventManager.ActionType.finished, EventManager.Ad_Type.interstitial);
        }
    }

    /// <summary>
    /// Restores audio and forwards the click to OnClickedBackInterstitialAd if anyone subscribed.
    /// </summary>
    void InterstitialClickedCallback(string value)
    {
        AudioListener.volume = 1f;
        if (OnClickedBackInterstitialAd != null) {
            OnClickedBackInterstitialAd();
        }
    }
    #endregion

    #region inapps products

    /// <summary>
    /// Skipped once init has succeeded. It blanks every price label, which UpdatePricesForEmpty
    /// later detects, then requests the products in inAppId.
    /// </summary>
    void InitializeInapps()
    {
        if (!inappsInitialized) {
            for (int i = 0; i < priceTexts.Length; i++) {
                if (priceTexts[i] != null) {
                    priceTexts[i].text = string.Empty;
                }
            }
            for (int i = 0; i < priceTexts2.Length; i++) {
                if (priceTexts2[i] != null) {
                    priceTexts2[i].text = string.Empty;
                }
            } 
            for (int i = 0; i < priceTexts3.Length; i++) {
                if (priceTexts3[i] != null) {
                    priceTexts3[i].text = string.Empty;
                }
            }
            PluginManager.Store.InitInapps(inAppId);
        }
    }

    /// <summary>
    /// In the editor it returns the debug price for the index, or empty. On a device it returns
    /// empty until the plugin layer is ready and products are initialized, and "-" for an index
    /// beyond inAppId.
    /// </summary>
    public string GetInAppFormattedPrice(ProductName product) {
        string val = string.Empty;
        if (Application.isEditor) {
            if ((int)product < debugPricesForEditor.Length) {
                val = debugPricesForEditor[(int)product];
            } else {
                val = string.Empty;
            }
            return val;
        }
        if (PluginManager.IsPluginManagerReady && inappsInitialized) {
            if ((int)product < inAppId.Length) {
                val = PluginManager.Store.GetInappFormattedPrice(inAppId[(int)product]);
            } else {
                val = "-";
            }
        }

        return val;
    }
    #endregion
    #region waiting screen
    /// <summary>
    /// Remembers the current board to return to. It stops and restarts the timeout by name, so only
    /// one 10-second countdown runs.
    /// </summary>
    private void ShowWaitingScreen() {
        backFromWaitingScreen = BoardManager.Instance.CurrentBoard;
        BoardManager.Instance.ShowBoard(BoardManager.Board.waitForPM);
        StopCoroutine("WaitingScreenTimeOut");
        StartCoroutine("WaitingScreenTimeOut");
    }

    /// <summary>
    /// Returns to the saved board only if the waiting board is still showing, so a board opened in
    /// the meantime is kept.
    /// </summary>
    private void HideWaitingScreen() {
        StopCoroutine("WaitingScreenTimeOut");
        if(BoardManager.Instance.CurrentBoardIs(BoardManager.Board.waitForPM)) {
            BoardManager.Instance.ShowBoard(backFromWaitingScreen);
        }
    }

    /// <summary>
    /// After 10 s of real time with the waiting board still up, it restores the previous board. If
    /// that board is the shop or the continue popup, its controller is told the video failed.
    /// </summary>
    IEnumerator WaitingScreenTimeOut() {
        yield return new WaitForSecondsRealtime(10f);
        if (BoardManager.Instance.CurrentBoardIs(BoardManager.Board.waitForPM)) {
            HideWaitingScreen();
            if (BoardManager.Instance.CurrentBoardIs(BoardManager.Board.shop)) {
                ShopManager.Instance.VideoAdFailedOrCancel();
            } else if (BoardManager.Instance.CurrentBoardIs(BoardManager.Board.continueGamePopup)) {
                ContinueGameController.Instance.VideoAdFailedOrCancel();
            }
        }
    }
    #endregion
}
