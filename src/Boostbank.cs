/*
 * Sells boost, added through GangajalManager, for laddoos. When the player lacks laddoos it opens
 * a pop-up that buys a laddoo pack through CoinBank and then retries the spend.
 * SetupAndShowBuyPopUp routes both the pop-up's buy button and the back button into one completion
 * path, which tears the pop-up down before reporting the result. Start must run before any
 * purchase, since it fills _CoinBank and registers ClosePopUpPanel with BackButtonHandler.
 */
using System;
using Fabric.Answers;
using UnityEngine;
using UnityEngine.UI;

public class Boostbank : MonoBehaviour
{
    public delegate void BuyButtonReplaceInNotEnough(GameObject button, float cost);

    public int _BoostAmount;
    public int _BoostCost;
    public Text _BoostAmountText;
    public Text _BoostCostText;
    public Text _TotalBoostAvailable;
    public Text _BuyMoreLaddoos;
    public Text _NumLaddoosPopUp;
    public GameObject _BoostPanel;
    public GameObject _BuyMoreLaddoosPanel;
    public GameObject _BuyButton;
    CoinBank _CoinBank;
    /// <summary>
    /// Optional static hook, given the buy button and the pack price each time the pop-up opens.
    /// </summary>
    public static BuyButtonReplaceInNotEnough _OnBuyButtonReplace;
    public Button _BuyMoreLaddoosButton;
    /// <summary>
    /// Set while the pop-up is open and cleared again by its own completion path.
    /// </summary>
    Action _ClosePopUpPanelListener;

    private void Start()
    {
        _CoinBank = GameObject.FindObjectOfType<CoinBank>();
        BackButtonHandler.forBoostBankPopUp = ClosePopUpPanel;
    }
    public void Initialize()
    {
        _TotalBoostAvailable.text = GangajalManager.GetTotalGangajal().ToString();
        _BoostAmountText.text = _BoostAmount.ToString();
        _BoostCostText.text = _BoostCost.ToString();
    }
    public void BuyBoostClicked()
    {
        // Returns false when the total is too low, which sends the flow to buy a pack instead.
        if (LaddooController.ConsumeFromTotalLaddoos(_BoostCost, "boost", "buyboost"))
        {
            GangajalManager.AddGangajal(_BoostAmount);
            _TotalBoostAvailable.text = GangajalManager.GetTotalGangajal().ToString();
            GameObject.FindObjectOfType<GameOverManager>().EnableWholeLayer(true);
        }
        else
        {
            // Picks the smallest pack covering the boost cost. The closure runs later, once the
            // pack purchase ends or the pop-up is closed.
            SetupAndShowBuyPopUp(_CoinBank.GetPackDetails(_BoostCost), (success) =>
            {
                if (success)
                {
                    // Retries the spend now that the pack's laddoos have been added.
                    LaddooController.ConsumeFromTotalLaddoos(_BoostCost, "boost", "buyboost");
                    GangajalManager.AddGangajal(_BoostAmount);
                    _TotalBoostAvailable.text = GangajalManager.GetTotalGangajal().ToString();
                }
                GameObject.FindObjectOfType<GameOverManager> ().EnableWholeLayer(true);
            });
        }
        // Runs at once on both branches, before any pop-up purchase has finished.
        _BoostPanel.SetActive(false);
    }

    public void SetupAndShowBuyPopUp(CoinBank.CoinBankObjects cbObj, Action<bool> onComplete)
    {
        // Both the buy button and the close path go through this wrapper, so listeners, panel and
        // back-button flag are reset before the caller hears the result.
        Action<bool> wrappedOnComplete = (success) =>
        {
            _BuyMoreLaddoosButton.onClick.RemoveAllListeners();
            _ClosePopUpPanelListener = null;
            _BuyMoreLaddoosPanel.SetActive(false);
            BackButtonHandler.IsBoostBankPopUpActive = false;

            onComplete(success);
        };

        _BuyMoreLaddoos.text = "Rs. " + cbObj._cost.ToString();
        _NumLaddoosPopUp.text = cbObj._Laddoo.ToString();
        // Clears listeners left from an earlier opening so that one click starts one purchase.
        _BuyMoreLaddoosButton.onClick.RemoveAllListeners();
        _BuyMoreLaddoosButton.onClick.AddListener(() =>
        {
            Fabric.Answers.Answers.LogStartCheckout((decimal)cbObj._cost, "INR", 1);
            _CoinBank.BuyClickedWithCallBack(cbObj, wrappedOnComplete);
        });

        BackButtonHandler.IsBoostBankPopUpActive = true;
        _ClosePopUpPanelListener = () =>
        {
            wrappedOnComplete(false);
        };

        _BuyMoreLaddoosPanel.SetActive(true);

        if (_OnBuyButtonReplace != null)
            _OnBuyButtonReplace(_BuyButton, cbObj._cost);

        // Payment Method context
        if (PaymentMethodExperiment._SetSourceScreenForPaymentMethod != null)
            PaymentMethodExperiment._SetSourceScreenForPaymentMethod("NotEnoughInStore");

        //Drop-off Survey context
        if (DropOffSurveyExperiment._SetSourceScreenForDropOffMethod != null)
            DropOffSurveyExperiment._SetSourceScreenForDropOffMethod("NotEnoughInStore");

        // Button replacement context
        if (BuyButtonReplacerExperiment._SetSourceScreenForBuyButtonReplacer != null)
            BuyButtonReplacerExperiment._SetSourceScreenForBuyButtonReplacer("NotEnoughInStore");
    }

    public void ClosePopUpPanel()
    {
        _ClosePopUpPanelListener();
    }
}
