/*
 * Sells laddoo packs and character unlocks through in-app purchases. It fills up to three coin-set
 * tiles from _CoinBankObjects. On a buy it locks input, checks connectivity, lets optional
 * experiment hooks step in, initialises the purchase SDK once and buys the SKU held in the tile's
 * CostHolder. A successful pack purchase adds that CostHolder's laddoos and reports to analytics,
 * and the laddoo label refreshes through LaddooController's increase event. Input is re-enabled
 * only in each flow's completion callback, so a callback that is never invoked leaves the four
 * canvas groups locked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Fabric.Answers;

public class CoinBank : MonoBehaviour
{
    /// <summary>
    /// One purchasable pack as set in the inspector. At purchase time the SKU, laddoo count and
    /// price come from the CostHolder on _CoinSet, not from _Laddoo or _cost here.
    /// </summary>
    [Serializable]
    public class CoinBankObjects
    {
        public string _name;
        public Sprite _Image;
        public int _Laddoo;
        public float _cost;
        public string _iOSCost;
        public string _iosSku;
        public GameObject _CoinSet;
    }

    /// <summary>
    /// Read by index: entries 0 to 2 fill the three tiles in Initialize, and GetPackDetails expects
    /// increasing _Laddoo values and at least three entries.
    /// </summary>
    public CoinBankObjects[] _CoinBankObjects;

    public GameObject _CoinSet1;
    public GameObject _CoinSet2;
    public GameObject _CoinSet3;
    public GameObject _CoinBank;

    public CanvasGroup _CoinBankCG;
    public CanvasGroup _BoostBankCG;
    public CanvasGroup _StoreCG;
    public CanvasGroup _GameOverCG;

    public Text _LaddoosPresent;
    private LaddooController _LaddooController;

    public Sprite _ButtonImage;

    public delegate void BuyButtonExp(GameObject button, float cost);
    /// <summary>
    /// Optional experiment hook that, when set, styles each tile's buy button in place of the
    /// default reset in Initialize.
    /// </summary>
    public static BuyButtonExp _OnBuyButtonReplaceForCoinBank;

    public delegate void BuyClickedOnButtonExp(GameObject button, Sprite Image, Action<bool> onComplete);
    /// <summary>
    /// When set, every pack purchase waits for this hook to call back before the store is
    /// contacted.
    /// </summary>
    public static BuyClickedOnButtonExp _OnBuyClicked;
    public delegate void PaymentMethodExp(Action onSubmit);
    /// <summary>
    /// When set, it receives a continuation and must invoke it for the purchase to go ahead.
    /// </summary>
    public static PaymentMethodExp _OnPaymentMethod = null;

    /// <summary>
    /// Assigned in Start rather than Awake, so code running in other components' Awake cannot rely
    /// on it pointing at this instance.
    /// </summary>
    public static CoinBank _Instance;

    /// <summary>
    /// Raised at the start of each purchase and lowered in its completion callback.
    /// </summary>
    private bool _FlowInProgress;

    /// <summary>
    /// Receives the response code of a failed store purchase or SDK init; it is not called in the
    /// no-internet case.
    /// </summary>
    public Action<int> _HandlePaymentFailure;

    public Action _IAPStarted;

    /// <summary>
    /// Becomes true only after a successful SDK init, so a failed init is attempted again on the
    /// next purchase.
    /// </summary>
    private bool _IsSDKInited = false;

    void Awake()
    {
        this._LaddooController = GameObject.FindObjectOfType<LaddooController>();
        // Removing first keeps a single subscription even if the handler was already attached.
        this._LaddooController._LaddooIncreasedHandlers -= UpdateLaddoo ;
        this._LaddooController._LaddooIncreasedHandlers += UpdateLaddoo ;
    }
    void Start()
    {
        _Instance = this;

        this.GetPricesFromAppleStore();
    }

    private void GetPricesFromAppleStore()
    {
    }
    public void Initialize()
    {
        _LaddoosPresent.text = LaddooController.GetTotalLaddoos().ToString();

        // Slots are hard-wired: entries beyond index 2 are ignored, and with fewer than three
        // entries the remaining tiles keep their previous contents.
        for (int i = 0; i < _CoinBankObjects.Length; i++)
        {
            if (i == 0)
            {
                this._CoinSet1.GetComponent<Image>().sprite = _CoinBankObjects[i]._Image;
                // Only price fields are copied here, while the purchase path also reads _skuID and
                // _laddoos from this same CostHolder.
                this._CoinSet1.GetComponent<CostHolder>()._cost = _CoinBankObjects[i]._cost;
                this._CoinSet1.GetComponent<CostHolder>()._iOSCost = _CoinBankObjects[i]._iOSCost;

                // Enumerating a RectTransform visits only its direct children, so the button and
                // label must be immediate children named exactly "Button" and "CoinBankText".
                foreach (RectTransform rT in this._CoinSet1.GetComponent<RectTransform>())
                {
                    if (rT.name == "Button")
                    {
                        rT.GetComponentInChildren<Text>().text = "Rs. " + _CoinBankObjects[i]._cost.ToString();
                        if (_OnBuyButtonReplaceForCoinBank != null)
                            _OnBuyButtonReplaceForCoinBank(rT.gameObject, _CoinBankObjects[i]._cost);
                        else
                        {
                            // Default look: recentres the label, resets the scale and restores the
                            // stock sprite, whatever state the button was left in.
                            rT.GetComponentInChildren<Text>().GetComponent<RectTransform>().localPosition = Vector3.zero;
                            rT.GetComponent<RectTransform>().localScale = Vector3.one;
                            rT.GetComponent<Image>().sprite = _ButtonImage;
                        }
                    }
                    if (rT.name == "CoinBankText")
                    {
                        // For example, an entry named "Small" with 100 laddoos shows "Small
                        // (100)".
                        rT.GetComponent<Text>().text = _CoinBankObjects[i]._name.ToString() + " (" + _CoinBankObjects[i]._Laddoo.ToString() + ")";
                    }
                }

            }
            if (i == 1)
            {
                this._CoinSet2.GetComponent<Image>().sprite = _CoinBankObjects[i]._Image;
                this._CoinSet2.GetComponent<CostHolder>()._cost = _CoinBankObjects[i]._cost;
                this._CoinSet2.GetComponent<CostHolder>()._iOSCost = _CoinBankObjects[i]._iOSCost;

                foreach (RectTransform rT in this._CoinSet2.GetComponent<RectTransform>())
                {
                    if (rT.name == "Button")
                    {
                        rT.GetComponentInChildren<Text>().text = "Rs. " + _CoinBankObjects[i]._cost.ToString();
                        if (_OnBuyButtonReplaceForCoinBank != null)
                            _OnBuyButtonReplaceForCoinBank(rT.gameObject, _CoinBankObjects[i]._cost);
                        else
                        {
                            rT.GetComponentInChildren<Text>().GetComponent<RectTransform>().localPosition = Vector3.zero;
                            rT.GetComponent <RectTransform>().localScale = Vector3.one;
                            rT.GetComponent<Image>().sprite = _ButtonImage;
                        }
                    }
                    if (rT.name == "CoinBankText")
                    {
                        rT.GetComponent<Text>().text = _CoinBankObjects[i]._name.ToString() + " (" + _CoinBankObjects[i]._Laddoo.ToString() + ")";
                    }
                }
            }
            if (i == 2)
            {
                this._CoinSet3.GetComponent<Image>().sprite = _CoinBankObjects[i]._Image;
                this._CoinSet3.GetComponent<CostHolder>()._cost = _CoinBankObjects[i]._cost;
                this._CoinSet3.GetComponent<CostHolder>()._iOSCost = _CoinBankObjects[i]._iOSCost;

                foreach (RectTransform rT in this._CoinSet3.GetComponent<RectTransform>())
                {
                    if (rT.name == "Button")
                    {
                        rT.GetComponentInChildren<Text>().text = "Rs. " + _CoinBankObjects[i]._cost.ToString();
                        if (_OnBuyButtonReplaceForCoinBank != null)
                            _OnBuyButtonReplaceForCoinBank(rT.gameObject, _CoinBankObjects[i]._cost);
                        else
                        {
                            rT.GetComponentInChildren<Text>().GetComponent<RectTransform>().localPosition = Vector3.zero;
                            rT.GetComponent<RectTransform>().localScale = Vector3.one;
                            rT.GetComponent<Image>().sprite = _ButtonImage;
                        }
                    }
                    if (rT.name == "CoinBankText")
                    {
                        rT.GetComponent<Text>().text = _CoinBankObjects[i]._name.ToString() + " (" + _CoinBankObjects[i]._Laddoo.ToString() + ")";
                    }
                }
            }
        }
    }
    public void BuyClicked(GameObject CoinSet)
    {
        // Input on all four screens stays off until the completion callback below turns it back
        // on.
        _FlowInProgress = true;
        AcceptTouches(false);

        // Uses the tile's CostHolder price, which Initialize copied from the matching entry.
        Answers.LogStartCheckout((decimal)CoinSet.GetComponent<CostHolder>()._cost, "INR", 1);

        // Payment Method context
        if (PaymentMethodExperiment._SetSourceScreenForPaymentMethod != null)
            PaymentMethodExperiment._SetSourceScreenForPaymentMethod("CoinBank");

        //Drop-off Survey context
        if(DropOffSurveyExperiment._SetSourceScreenForDropOffMethod != null)
            DropOffSurveyExperiment._SetSourceScreenForDropOffMethod("CoinBank");

        // With the hook set, the store is contacted only once the hook calls its continuation.
        if (_OnBuyClicked != null)
        {
            // Button Replacement context
            if (BuyButtonReplacerExperiment._SetSourceScreenForBuyButtonReplacer != null)
                BuyButtonReplacerExperiment._SetSourceScreenForBuyButtonReplacer("CoinBank");

            GameObject coinSetButton = null;
            // If several children are named "Button" the last one wins; with none, the hook
            // receives null.
            foreach (RectTransform rT in CoinSet.GetComponent<RectTransform>())
            {
                if (rT.name == "Button")
                {
                    coinSetButton = rT.gameObject;
                }
            }
            _OnBuyClicked(coinSetButton, _ButtonImage, onFinish =>
            {
                BuyClickedAndAddCoinsWithCB(CoinSet, (didSucceed, reasonForFailure) =>
                {
                    _FlowInProgress = false;
                    AcceptTouches(true);
                    if (didSucceed)
                    {
                        Debug.Log("Coins Added!!");
                        // Work around to show the coins animation. SuccessHandler was mistakenly handles the iap flow.
                        // This does not lead to a double incrment in coins because IAP flow won't change the views if laddoos are added.
                        // May need revisit in the future if incrementing laddoos on purchase happens via some other codepath.
                        GameObject.FindObjectOfType<NewStoreManager>()._PurchaseSuccessHandler();
                    }
                    else
                    {
                        Debug.Log("Unable to Add coins = " + reasonForFailure);
                    }
                });
            });
        }
        else
        {
            // Same completion as the hooked path, without the extra button-replacer source
            // tagging.
            BuyClickedAndAddCoinsWithCB(CoinSet, (didSucceed, reasonForFailure) =>
            {
                _FlowInProgress = false;
                AcceptTouches(true);
                if (didSucceed)
                {
                    Debug.Log("Coins Added!!");
                    // Work around to show the coins animation. SuccessHandler was mistakenly handles the iap flow.
                    // This does not lead to a double incrment in coins because IAP flow won't change the views if laddoos are added.
                    // May need revisit in the future if incrementing laddoos on purchase happens via some other codepath.
                    GameObject.FindObjectOfType<NewStoreManager>()._PurchaseSuccessHandler();
                }
                else
                {
                    Debug.Log("Unable to Add coins = " + reasonForFailure);
                }
            });
        }

    }
    /// Performs an IAP. Add the coin value CoinSet to laddoo's owned by the user.
    /// Calls back with didSucceed and reasonForFailure.
    private void BuyClickedAndAddCoinsWithCB(GameObject CoinSet, Action<bool, string> Result)
    {
        CostHolder ch = CoinSet.GetComponent<CostHolder>();
        // Pack purchases pass true for shouldConsume, while BuyClickedForIAPCharacter passes
        // false.
        BuyClickedInternalWithInternetCheck(true, ch._skuID, (didSucceed, reasonForFailure) =>
        {
            // Logged for every outcome, including the no-internet failure.
            Answers.LogPurchase((decimal)ch._cost, "INR", didSucceed, null, null, ch._skuID);

            if (didSucceed)
            {
                // The float count is truncated toward zero, so 99.9 would add 99.
                LaddooController.AddLaddoosToTotalOnIAP((int)ch._laddoos);
                // Adding a tiny amount before the int cast keeps a price stored a hair below a
                // whole number, such as 49.9999, from dropping to 49.
                GameAnalyticsSDK.GameAnalytics.NewBusinessEvent("INR", (int)(ch._cost + 0.000000001), "Laddoo", Extensions.TrimForGA(ch._skuID), "Coin Bank");
                Result(true, null);
            }
            else
            {
                Result(false, reasonForFailure);
                Debug.Log("Reason for failure = " + reasonForFailure);
            }
        });
    }

    void BuyClickedInternalWithInternetCheck(bool shouldConsume, string skuID, Action<bool, string> onSuccessOrFailure)
    {
        // Adapts the SDK's three-value result to the two-value callback, and forwards the response
        // code to _HandlePaymentFailure on failures only.
        Action<bool, string, int> handleSuccessOrFailure = (didSucceed, reasonForFailure, responseCode) =>
        {
            if (didSucceed)
            {
                onSuccessOrFailure(true, reasonForFailure);
            }
            else
            {
                if (_HandlePaymentFailure != null)
                    _HandlePaymentFailure (responseCode);
                onSuccessOrFailure(false, reasonForFailure);
            }
        };
        // The offline branch reports failure directly, skipping both _IAPStarted and
        // _HandlePaymentFailure.
        InternetConnectionHandler.MaybeShowNoInternetPopup(hasInternet =>
        {
            if (hasInternet)
            {
                if (_IAPStarted != null)
                    _IAPStarted();

                if (_OnPaymentMethod != null)
                {
                    // The purchase runs only if the hook calls this continuation.
                    _OnPaymentMethod(() =>
                    {
                        BuyClickedInternal(shouldConsume, skuID, handleSuccessOrFailure);
                    });
                }
                else
                {
                    BuyClickedInternal(shouldConsume, skuID, handleSuccessOrFailure);
                }
            }
            else
            {
                onSuccessOrFailure(false, "No Internet Connection");
            }
        });
    }

    void BuyClickedInternal(bool shouldConsume, string skuID, Action<bool, string, int> onSuccessOrFailure)
    {
        string skuIDForGA = Extensions.TrimForGA(skuID);
        // Deferred so the purchase step can run either at once or after a successful first-time
        // init.
        Action postSDKInit = () =>
        {
            // The design events form a per-SKU funnel, for example "NG_IAP:<sku>:InitCalled", then
            // "PostInitCalled", then "PurchaseSuccessful".
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("NG_IAP:" + skuIDForGA + ":PostInitCalled");
            NineGamesController.PurchaseSku(skuID, (didBuy, dataJson) =>
            {
                if (!didBuy)
                {
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("NG_IAP:" + skuIDForGA + ":PurchaseFailed");
                    // Use 90001 as a custom reason code for payment failure.
                    onSuccessOrFailure(false, "Did not buy", 90001);
                    return;
                }
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("NG_IAP:" + skuIDForGA + ":PurchaseSuccessful");
                // Success carries no reason and -1 as its code; that code never reaches
                // _HandlePaymentFailure, which runs on failure only.
                onSuccessOrFailure(true, null, -1);
            });
        };
        if (!_IsSDKInited)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("NG_IAP:" + skuIDForGA + ":InitCalled");
            NineGamesController.InitSDK(didInit =>
            {
                if (!didInit)
                {
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("NG_IAP:" + skuIDForGA + ":InitFailed");
                    // Use 90002 as a custom reason code for payment failure.
                    onSuccessOrFailure(false, "Could not initialize 9game", 90002);
                    return;
                }
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("NG_IAP:" + skuIDForGA + ":InitSuccessful");
                _IsSDKInited = true;
                postSDKInit();
            });
        }
        else
        {
            postSDKInit();
        }
    }

    public CoinBankObjects GetPackDetails(int amount)
    {
        // Returns the first entry whose _Laddoo covers the amount. With entries of 100, 500 and
        // 1200, an amount of 300 gives the 500 pack and 0 gives the first.
        int i = 0;
        for (i = 0; i < _CoinBankObjects.Length; i++)
        {
            if (amount <= _CoinBankObjects[i]._Laddoo)
                return _CoinBankObjects[i];
        }
        // Amounts above every entry fall back to the third entry, so 2000 with the packs above
        // gives the 1200 pack.
        return _CoinBankObjects[2];
    }

    public void BuyClickedFromPopUpForRevive(CoinBank.CoinBankObjects pack)
    {
        // Goes through the full tile flow, so the pack's _CoinSet must carry a CostHolder.
        BuyClicked(pack._CoinSet);
    }

    /// <summary>
    /// Same purchase as BuyClicked, but it reports only success to the caller, with no analytics
    /// tagging, no button for the hook and no success animation.
    /// </summary>
    public void BuyClickedWithCallBack(CoinBankObjects pack, Action<bool> Success)
    {
        _FlowInProgress = true;
        AcceptTouches(false);

        if(_OnBuyClicked != null)
        {
            _OnBuyClicked(null, null, (onFinish) =>
            {
                // The second callback value is the failure reason, which is dropped here.
                BuyClickedAndAddCoinsWithCB(pack._CoinSet, (didSucceed, onSuccessOrFailure) =>
                {
                    _FlowInProgress = false;
                    AcceptTouches(true);
                    Success(didSucceed);
                });
            });
        }
        else
        {
            BuyClickedAndAddCoinsWithCB(pack._CoinSet, (didSucceed, onSuccessOrFailure) =>
            {
                _FlowInProgress = false;
                AcceptTouches(true);
                Success(didSucceed);
            });
        }
    }

    /// <summary>
    /// Buys a character SKU without adding laddoos, taking the price from the argument instead of a
    /// CostHolder.
    /// </summary>
    public void BuyClickedForIAPCharacter(float iapCost, string skuID, Action<bool> cb)
    {
        _FlowInProgress = true;
        AcceptTouches(false);
        BuyClickedInternalWithInternetCheck(false, skuID, (didSuccees, reasonForFailure) =>
        {
            _FlowInProgress = false;
            AcceptTouches(true);
            if (didSuccees)
            {
                GameAnalyticsSDK.GameAnalytics.NewBusinessEvent("INR", (int)(iapCost + 0.000000001), "Character", Extensions.TrimForGA(skuID), "Coin Bank");
            }
            // Logged for every outcome, while the business event above is recorded only on
            // success.
            Answers.LogPurchase((decimal)iapCost, "INR", didSuccees, null, null, skuID);

            cb(didSuccees);
        });
    }

    /// <summary>
    /// Passing false makes the four canvas groups ignore clicks and let raycasts pass through;
    /// passing true restores both.
    /// </summary>
    public void AcceptTouches(bool status)
    {
        _CoinBankCG.interactable = status;
        _CoinBankCG.blocksRaycasts = status;

        _BoostBankCG.interactable = status;
        _BoostBankCG.blocksRaycasts = status;

        _StoreCG.interactable = status;
        _StoreCG.blocksRaycasts = status;

        _GameOverCG.interactable = status;
        _GameOverCG.blocksRaycasts = status;
        
    }

    /// <summary>
    /// Subscribed in Awake to LaddooController's increase event so that the label follows the
    /// total.
    /// </summary>
    public void UpdateLaddoo()
    {
        _LaddoosPresent.text = LaddooController.GetTotalLaddoos().ToString();
    }
}
