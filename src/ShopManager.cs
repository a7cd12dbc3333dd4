/*
 * Runs a shop screen where items (cars) sit on a horizontally dragged slider split into pages, and
 * each item is locked or unlocked and, once unlocked, switched on or off. Unlock and switch state
 * persist in ObscuredPrefs under keys "c"+id and "sis"+id, while unlockedCarIDsMask caches unlock
 * state for the random-pick helpers. Show refreshes the items and page marker before enabling
 * Update, which turns mouse drags into a lerp factor between the first and last slider positions
 * and snaps to the nearest page on release. Buying a random item spends coins, blocks the buttons
 * and runs a blinking lottery coroutine that unlocks a locked item on the current page and then
 * unblocks.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class ShopManager : MonoBehaviour
{
    private static ShopManager instance = null;
    public static ShopManager Instance {
        get {
            // The singleton is looked up in the scene on first access when no instance has been
            // cached yet.
            if(instance == null) {
                instance = FindObjectOfType<ShopManager>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Indexed by item ID; GetCoinValueTriggerToOpenShop reads it.
    /// </summary>
    public int[] carsPrices;

    public Transform sliderTrans;
    public Transform[] sliderItemsInOrderID;
    /// <summary>
    /// One local slider position per page. The slider is placed by lerping between the first and
    /// last entries, and nearest entry i maps to factor i/(Length-1), so the entries are treated as
    /// evenly spaced on that line.
    /// </summary>
    public Vector3[] sliderTransPoss;
    /// <summary>
    /// pageMinID is inclusive and pageMaxID exclusive: the page loops run i &lt; max and
    /// Random.Range(int, int) excludes its upper bound.
    /// </summary>
    public int[] pageMinID;
    public int[] pageMaxID;
    private Image[] sliderImages;
    public int[] sliderImagesInHierarchyToID;
    private Image[] sliderImageSelections;
    public Sprite[] shopItemSprites;
    public Text[] shopButtonTexts;
    public Color enabledFieldColor;
    public Color disabledFieldColor;
    public Color lotteryBlinkFieldColor;
    public Color lotteryBlinkItemColor;
    public Button buyRandomButton;
    private ScaleAnim buyRandomButtonScaleAnim;
    public GameObject buyRandomButtonShine;
    public GameObject videoForCoinsButtonShine;
    private GuiSwitch[] shopSwitches;
    /// <summary>
    /// Amount added to the lerp factor per pixel of horizontal drag.
    /// </summary>
    public float sliderMoveFactor = 0.1f;
    public float snapSpeed = 8f;
    /// <summary>
    /// Cast to int, the page indexes pageMultiplier, pageUnlockRandomPrice, pageMinID, pageMaxID
    /// and pageIndicators, so their order must match.
    /// </summary>
    public enum ShopPage
    {
        COMMON,
        RARE,
        LEGENDARY,
        SPECIAL,
    }
    private ShopPage currentShopPage = ShopPage.COMMON;
    public GameObject[] pageIndicators;
    public int[] pageMultiplier;
    public int[] pageUnlockRandomPrice;
    public Text pageLabelTxt;
    public Text pageUnlockRandomButtonTxt;
    public Text pageUnlockRandomShadowButtonTxt;
    public Text pageUnlockRandomButtonLabelTxt;
    public Text pageMultiplierTxt;
    public Image pageUnlockRandomCoinImage;
    private int currentMultiplier;
    private int currentUnlockRandomPrice;
    public GameObject unlockRandomButtonObject;
    /// <summary>
    /// Evaluated at blink progress from 0 to 1; the result is the realtime wait in seconds after
    /// each lottery blink.
    /// </summary>
    public AnimationCurve lotteryTimes;
    private int shopItemsCount = 0;
    private bool initialized = false;
    /// <summary>
    /// Lerp factor of each page's slider position, filled in Init.
    /// </summary>
    private float[] pageFactors;

    public int maxItemID = 9;

    private BoardManager.Board boardToBack = BoardManager.Board.startMenu;

    /// <summary>
    /// Set while the lottery or a video ad runs; it also freezes dragging in Update.
    /// </summary>
    public bool blockShopButtons = false;
    /// <summary>
    /// Init may already have run through an earlier UpdateUnlockedItems call. Disabling the
    /// component keeps Update idle until Show.
    /// </summary>
    private void Start()
    {
        if(!initialized) {
            Init();
        }
        enabled = false;
    }

    private void Init()
    {
        initialized = true;
        buyRandomButtonScaleAnim = buyRandomButton.GetComponent<ScaleAnim>();
        pageFactors = new float[sliderTransPoss.Length];
        // Requires at least two slider positions. With four, f is 1/3, giving factors 0, 0.333,
        // 0.667 and 1.
        float f = 1f / (sliderTransPoss.Length - 1);
        for(int i = 0; i < pageFactors.Length; i++) {
            pageFactors[i] = i * f;
        }
        // Items are counted as grandchildren of sliderTrans, one child per page holding its items.
        for(int i = 0; i < sliderTrans.childCount; i++) {
            shopItemsCount += sliderTrans.GetChild(i).childCount;
        }
        sliderImages = new Image[shopItemsCount];
        sliderImageSelections = new Image[shopItemsCount];
        shopSwitches = new GuiSwitch[shopItemsCount];
        // Arrays are indexed by item ID: entry i of sliderItemsInOrderID supplies its switch plus
        // the "Item" and "Bg" images, and takes sprite i.
        for(int i = 0; i < sliderItemsInOrderID.Length; i++) {
            shopSwitches[i] = sliderItemsInOrderID[i].GetComponentInChildren<GuiSwitch>();
            sliderImages[i] = sliderItemsInOrderID[i].Find("Item").GetComponent<Image>();
            sliderImageSelections[i] = sliderItemsInOrderID[i].Find("Bg").GetComponent<Image>();
            sliderImages[i].sprite = shopItemSprites[i];
        }
        for(int i = 0; i < shopSwitches.Length; i++) {
            if(shopSwitches[i] != null) {
                // With no stored switch state, item 0 starts enabled and every other item starts
                // disabled.
                int defaultSwitchState = 0;
                if(i == 0) {
                    defaultSwitchState = 1;
                }
                if(ObscuredPrefs.GetInt("sis" + i, defaultSwitchState) == 1) {
                    shopSwitches[i].Enable();
                } else {
                    shopSwitches[i].Disable(false);
                }


                // Switches of locked items are hidden; Unlock reactivates them.
                if(!IsUnlocked(i)) {
                    shopSwitches[i].gameObject.SetActive(false);
                }
            }
        }
        // Every item starts dark; UpdateUnlockedItems later recolors the unlocked ones.
        for(int i = 0; i < shopItemsCount; i++) {
            MarkImageOnSliderAsLocked(i);
        }
    }

    public void Show()
    {
        UpdateUnlockedItems();
        UpdatePageMarker();
        enabled = true;
        // The current board is stored so Hide can return to it.
        boardToBack = BoardManager.Instance.CurrentBoard;
        BoardManager.Instance.ShowBoard(BoardManager.Board.shop);
    }

    private void Hide()
    {
        enabled = false;
        CarsCannon.Instance.SetRandomCarBodys();
        BoardManager.Instance.ShowBoard(boardToBack);
        // Returning to the result screen also brings back its hide button.
        if(boardToBack == BoardManager.Board.resultScreen) {
            ResultScreenController.Instance.resultScreenAnim.hideResultScreenButton.Show(null);
        }
    }

    public void MarkImageOnSliderAsUnlocked(int itemID)
    {
        // Unlocked items show in full color on the enabled background; locked ones get a black
        // silhouette on the disabled background.
        sliderImages[itemID].color = Color.white;
        sliderImageSelections[itemID].color = enabledFieldColor;
    }

    private void MarkImageOnSliderAsLocked(int itemID)
    {
        sliderImages[itemID].color = Color.black;
        sliderImageSelections[itemID].color = disabledFieldColor;
    }

    public void SetBall(int carID)
    {
    }

    public bool IsUnlocked(int carID)
    {
        // Item 0 counts as unlocked whatever is stored.
        if(carID == 0) {
            return true;
        }
        return ObscuredPrefs.GetInt("c" + carID, 0) == 1 ? true : false;
    }

    /// <summary>
    /// Persists the unlock, shows and enables the item's switch, stores it as enabled, then
    /// refreshes the slider and counter.
    /// </summary>
    public void Unlock(int carID)
    {
        ObscuredPrefs.SetInt("c" + carID, 1);
        if(shopSwitches[carID] != null) {
            shopSwitches[carID].gameObject.SetActive(true);
            shopSwitches[carID].Enable();
            ObscuredPrefs.SetInt("sis" + carID, 1);
        }
        UpdateUnlockedItems();
    }

    public void Button_ItemOnSlider(int itemID)
    {
        if (blockShopButtons) {
            return;
        }

        // Taps on locked items do nothing; otherwise the switch toggles and its new state is
        // stored.
        if(!IsUnlocked(itemID)) {
            return;
        }
        shopSwitches[itemID].Switch();

        if(shopSwitches[itemID].switchEnabled) {
            ObscuredPrefs.SetInt("sis" + itemID, 1);
        } else {
            ObscuredPrefs.SetInt("sis" + itemID, 0);
        }
        StartCoroutine(CheckIfAnyCarIsEnabled(itemID));
    }

    /// <summary>
    /// After 0.2 s of realtime, if no switch is enabled, the one just tapped is turned back on, so
    /// at least one item stays enabled.
    /// </summary>
    IEnumerator CheckIfAnyCarIsEnabled(int lastEnabledCarID)
    {
        yield return new WaitForSecondsRealtime(0.2f);
        bool allDisabled = true;
        for(int i = 0; i < shopSwitches.Length; i++) {
            if(shopSwitches[i].switchEnabled) {
                allDisabled = false;
                break;
            }
        }
        if(allDisabled) {
            shopSwitches[lastEnabledCarID].Enable();
            ObscuredPrefs.SetInt("sis" + lastEnabledCarID, 1);
        }
    }

    public void ButtonSliderBack()
    {
        if (blockShopButtons) {
            return;
        }

        Hide();
    }

    public void ButtonBuyRandom()
    {
        // The price is checked before the block, so a tap without enough coins changes nothing.
        // The block is cleared at the end of LotteryRandomCor.
        if(CurrencyManager.Instance.coinsValue < pageUnlockRandomPrice[(int)currentShopPage]) {
            return;
        }
        if (blockShopButtons) {
            return;
        }
        blockShopButtons = true;

        CurrencyManager.Instance.SpendCoins(pageUnlockRandomPrice[(int)currentShopPage]);
        BoardManager.Instance.HideControlls();
        StartCoroutine(LotteryRandomCor());
    }

    public void ButtonWatchAd()
    {
        if (blockShopButtons) {
            return;
        }
        // Cleared again by AddCoinsForVideo or VideoAdFailedOrCancel.
        blockShopButtons = true;
        PluginsBinding.Instance.ShowVideo(PluginsBinding.BonusType.addCoins);
    }

    IEnumerator LotteryRandomCor()
    {
        // Random.Range with ints excludes the maximum, so 20 to 29 blinks.
        int lotteryBlinks = Random.Range(20, 30);
        int carIDToUnlock = -1;
        // A sequence with no consecutive repeats needs at least two candidates, so a page with a
        // single locked item takes that item directly. The last entry of the sequence is the
        // winner.
        if(GetLockedCarsOnCurrentPage() > 1) {
            int[] values = GetLockedRandomCarIDTab(lotteryBlinks);
            carIDToUnlock = values[values.Length - 1];

            float pitch = 1f;
            int prevIndex = -1;
            for(int i = 0; i < lotteryBlinks; i++) {
                // Before highlighting the next blink, the previous one is restored to locked
                // colors.
                if(prevIndex > -1) {
                    sliderImageSelections[prevIndex].color = disabledFieldColor;
                    sliderImages[prevIndex].color = Color.black;
                }
                sliderImageSelections[values[i]].color = lotteryBlinkFieldColor;
                sliderImages[values[i]].color = lotteryBlinkItemColor;
                prevIndex = values[i];

                FallingBallSfxManager.Instance.PlaySound(FallingBallSfxManager.ClipType.lotteryBlink, 1f, pitch);
                // Pitch rises 0.05 per blink; the 20th blink plays at 1 + 19 × 0.05 = 1.95.
                pitch += 0.05f;
                // Progress is i/(blinks-1), so the first wait samples the curve at 0 and the last
                // at 1; with 25 blinks, blink 12 samples it at 0.5.
                yield return new WaitForSecondsRealtime(lotteryTimes.Evaluate((float)i / (lotteryBlinks - 1)));
            }
            sliderImageSelections[carIDToUnlock].color = disabledFieldColor;
        } else {
            carIDToUnlock = GetLockedRandomCarIDOnCurrentPage();
        }
        // Three quick flashes of 0.033 s mark the winner before it unlocks.
        for(int i = 0; i < 3; i++) {
            sliderImageSelections[carIDToUnlock].color = lotteryBlinkFieldColor;
            yield return new WaitForSecondsRealtime(0.033f);
            sliderImageSelections[carIDToUnlock].color = disabledFieldColor;
            FallingBallSfxManager.Instance.PlaySound(FallingBallSfxManager.ClipType.lotteryBlink, 1f, 6f);
            yield return new WaitForSecondsRealtime(0.033f);
        }

        Unlock(carIDToUnlock);
        UpdateUnlockedItems();
        UpdatePageMarker();

        yield return new WaitForSecondsRealtime(0.1f);
        BoardManager.Instance.ShowControlls();
        blockShopButtons = false;
    }

    private void Update()
    {
        // While buttons are blocked, dragging, snapping and Escape are all ignored.
        if(blockShopButtons) {
            return;
        }
        // A press starts a drag and cancels any snap in progress.
        if(Input.GetMouseButtonDown(0)) {
            mousePosStartX = Input.mousePosition.x;
            mousePosLastX = Input.mousePosition.x;
            snapToPage = false;
        } else if(Input.GetMouseButtonUp(0)) {
            // On release the page marker is read from the current factor, and the snap target is
            // the factor of the slider position nearest the slider.
            UpdatePageMarker();
            currentLerpFactorSnapPos = GetClosestPageLerpFactorPos(sliderTrans.localPosition);
            snapToPage = true;
        } else if(Input.GetMouseButton(0)) {
            // The factor is not clamped here; Vector3.Lerp clamps it to 0–1, so the slider stays
            // between the end positions. With sliderMoveFactor 0.1, a 5-pixel drag adds 0.5.
            currentLerpFactor += (Input.mousePosition.x - mousePosLastX) * sliderMoveFactor;
            mousePosLastX = Input.mousePosition.x;
        }

        if(snapToPage) {
            // An exponential ease toward the target on unscaled time, so it still moves when the
            // time scale is 0.
            currentLerpFactor = Mathf.Lerp(currentLerpFactor, currentLerpFactorSnapPos, snapSpeed * Time.unscaledDeltaTime);
        }

        sliderTrans.localPosition = Vector3.Lerp(sliderTransPoss[0], sliderTransPoss[sliderTransPoss.Length - 1], currentLerpFactor);

        // Escape closes the shop only when the shop board is the current one.
        if(Input.GetKeyDown(KeyCode.Escape) && BoardManager.Instance.CurrentBoardIs(BoardManager.Board.shop)) {
            Hide();
        }
    }

    Vector3 GetClosestPagePos(Vector3 pos)
    {
        float minDist = float.MaxValue;
        int minId = -1;
        float dist;
        for(int i = 0; i < sliderTransPoss.Length; i++) {
            dist = Vector3.Distance(pos, sliderTransPoss[i]);

            if(dist < minDist) {
                minDist = dist;
                minId = i;
            }
        }

        return sliderTransPoss[minId];
    }

    float GetClosestPageLerpFactorPos(Vector3 pos)
    {
        float minDist = float.MaxValue;
        int minId = -1;
        float dist;
        for(int i = 0; i < sliderTransPoss.Length; i++) {
            dist = Vector3.Distance(pos, sliderTransPoss[i]);

            if(dist < minDist) {
                minDist = dist;
                minId = i;
            }
        }
        // With four positions, nearest index 2 gives 2/3 ≈ 0.667.
        return (float)minId / (sliderTransPoss.Length - 1);
    }

    /// <summary>
    /// Returns the page whose factor is nearest; with four pages, 0.4 gives page 1 (0.067 away
    /// versus 0.267 for page 2).
    /// </summary>
    int GetPageIndex(float lerpFactor)
    {
        float minDist = float.MaxValue;
        int minId = -1;
        float dist;
        for(int i = 0; i < pageFactors.Length; i++) {
            dist = Mathf.Abs(lerpFactor - pageFactors[i]);
            if(dist < minDist) {
                minDist = dist;
                minId = i;
            }
        }
        return minId;
    }


    private float currentLerpFactor = 0f;
    private float mousePosStartX = 0f;
    private float mousePosLastX = 0f;
    private bool snapToPage = false;
    private float currentLerpFactorSnapPos = 0f;
    private bool[] unlockedCarIDsMask;
    public void UpdateUnlockedItems()
    {
        if(!initialized) {
            Init();
        }

        // The mask is allocated once. Entries are only ever set true here, never reset.
        if(unlockedCarIDsMask == null) {
            unlockedCarIDsMask = new bool[shopItemsCount];
        }

        int result = 0;
        for(int i = 0; i < unlockedCarIDsMask.Length; i++) {
            if(IsUnlocked(i)) {
                if(i < shopItemsCount) {
                    MarkImageOnSliderAsUnlocked(i);
                    result++;
                }
                unlockedCarIDsMask[i] = true;
            }
        }

        // The counter shows unlocked items over the sprite count, for example "3/9".
        string resultText = result + "/" + shopItemSprites.Length;
        for(int i = 0; i < shopButtonTexts.Length; i++) {
            shopButtonTexts[i].text = resultText;
        }
    }

    /// <summary>
    /// Returns the price of the first locked item in ID order. If that price is 0, or nothing is
    /// locked, int.MaxValue is returned as a sentinel.
    /// </summary>
    public int GetCoinValueTriggerToOpenShop()
    {
        if(unlockedCarIDsMask == null) {
            UpdateUnlockedItems();
        }
        for(int i = 0; i < unlockedCarIDsMask.Length; i++) {
            if(!unlockedCarIDsMask[i]) {
                if(carsPrices[i] == 0) {
                    return int.MaxValue;
                } else {
                    return carsPrices[i];
                }
            }
        }
        return int.MaxValue;
    }

    public int UnlockedNewItem()
    {
        return -1;
    }

    public void AddCoinsForVideo()
    {
        blockShopButtons = false;
        // Adds 300 coins, then refreshes the page marker so the buy button reflects the new
        // balance.
        CurrencyManager.Instance.AddCoin(300, false);
        UpdatePageMarker();
    }

    public void VideoAdFailedOrCancel()
    {
        blockShopButtons = false;
        // The shop board is shown again after a failed or cancelled video.
        BoardManager.Instance.ShowBoard(BoardManager.Board.shop);
    }

    private void UpdatePageMarker()
    {
        // The page comes from the live factor, not the snap target, so on release it is the page
        // nearest where the drag stopped.
        currentShopPage = (ShopPage)GetPageIndex(currentLerpFactor);
        for(int i = 0; i < pageIndicators.Length; i++) {
            pageIndicators[i].SetActive(i == (int)currentShopPage);
        }
        currentMultiplier = pageMultiplier[(int)currentShopPage];
        currentUnlockRandomPrice = pageUnlockRandomPrice[(int)currentShopPage];
        pageLabelTxt.text = currentShopPage.ToString();
        pageMultiplierTxt.text = "MULTIPLIER X" + currentMultiplier;
        pageUnlockRandomButtonTxt.text = currentUnlockRandomPrice.ToString();
        pageUnlockRandomShadowButtonTxt.text = pageUnlockRandomButtonTxt.text;

        // The random-buy button works only when its price is at most the coin balance. Otherwise
        // the coin icon dims to 40% alpha and the video button's shine is shown instead.
        bool coinsForRandomItem = currentUnlockRandomPrice <= CurrencyManager.Instance.coinsValue ? true : false;

        buyRandomButton.interactable = coinsForRandomItem;
        pageUnlockRandomButtonTxt.enabled = coinsForRandomItem;
        pageUnlockRandomButtonLabelTxt.enabled = coinsForRandomItem;
        if(coinsForRandomItem) {
            pageUnlockRandomCoinImage.color = Color.white;
            buyRandomButtonScaleAnim.Enable();
            buyRandomButtonShine.SetActive(true);
            videoForCoinsButtonShine.SetActive(false);
        } else {
            pageUnlockRandomCoinImage.color = new Color(1f,1f,1f,0.4f);
            buyRandomButtonScaleAnim.Disable();
            buyRandomButtonShine.SetActive(false);
            videoForCoinsButtonShine.SetActive(true);
        }
        // Hidden when the page has no locked items, which is always so for SPECIAL.
        unlockRandomButtonObject.SetActive(GetLockedCarsOnCurrentPage() > 0 ? true : false);
    }

    public Sprite GetItemSprite(int itemID)
    {
        return shopItemSprites[itemID];
    }

    /// <summary>
    /// Rejection sampling over all item IDs: it redraws until the item is unlocked and, when
    /// onlyEnabled is set, its switch is enabled or absent. After 10001 draws it stops and returns
    /// 0.
    /// </summary>
    public int GetUnlockedRandomCarID(bool onlyEnabled = true)
    {
        if(unlockedCarIDsMask == null) {
            UpdateUnlockedItems();
        }
        int result = 0;
        int safeBreak = 0;
        do {
            if(safeBreak++ > 10000) {
                Debug.LogError("[GalmeLor] wd wxp");
                result = 0;
                break;
            }
            result = Random.Range(0, shopItemsCount);
        }
        while(!unlockedCarIDsMask[result] || (onlyEnabled && shopSwitches[result] != null && !shopSwitches[result].switchEnabled));

        return result;
    }

    /// <summary>
    /// Redraws within the page's [min, max) range while the drawn item is unlocked. After 100001
    /// draws it stops and returns the last draw.
    /// </summary>
    int GetLockedRandomCarIDOnCurrentPage()
    {
        int result = 0;
        int safeBreak = 0;
        do {
            if(safeBreak++ > 100000) {
                Debug.LogError("[GalmeLor] wd wxp");
                break;
            }
            result = Random.Range(pageMinID[(int)currentShopPage], pageMaxID[(int)currentShopPage]);
        }
        while(unlockedCarIDsMask[result]);

        return result;
    }

    /// <summary>
    /// Fills length slots with locked picks from the current page, redrawing a slot while it equals
    /// the previous one. A slot stops redrawing after 100001 tries.
    /// </summary>
    public int[] GetLockedRandomCarIDTab(int length)
    {
        int[] result = new int[length];
        for(int i = 0; i < length; i++) {
            int safeBreak = 0;
            do {
                if(safeBreak++ > 100000) {
                    Debug.LogError("[GalmeLor] wd wxp");
                    break;
                }
                result[i] = GetLockedRandomCarIDOnCurrentPage();
            } while(i > 0 && result[i] == result[i - 1]);
        }

        return result;
    }

    /// <summary>
    /// Counts locked items in [min, max) for the first three pages; SPECIAL always counts 0.
    /// </summary>
    private int GetLockedCarsOnCurrentPage()
    {
        int result = 0;

        switch(currentShopPage) {
            case ShopPage.COMMON:
            case ShopPage.RARE:
            case ShopPage.LEGENDARY:
            for(int i = pageMinID[(int)currentShopPage]; i < pageMaxID[(int)currentShopPage]; i++) {
                if(!unlockedCarIDsMask[i]) {
                    result++;
                }
            }
            break;
            case ShopPage.SPECIAL:
            break;
        }

        return result;
    }
}
