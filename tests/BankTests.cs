using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The coin bank and the boost bank, from the main scene's buttons.
public class BankTests
{
	/// <summary>
	/// Reassigned by each Load, so every test works on the banks of the scene it just loaded.
	/// </summary>
	static CoinBank bank;
	static Boostbank boost;

	// A returning player (no tutorial) with a purse of the given laddoos
	static void Load(int laddoos)
	{
		Scene.Load(() => { PlayerPrefs.SetInt("TUTORIAL_SHOWN", 2); ZPlayerPrefs.SetInt("TOTAL_LADDOOS", laddoos); }, 30);
		// Cleared after every load because the flag is static and outlives a scene.
		NineGamesController.TestAnswersPaid = false;
		bank = MainScene.Get<CoinBank>();
		boost = MainScene.Get<Boostbank>();
	}

	/// <summary>
	/// Runs the listeners with no frame in between, so a flow that answers on a later frame still
	/// needs RunFrames.
	/// </summary>
	static void Click(GameObject parent, string path) => parent.transform.Find(path).GetComponent<Button>().onClick.Invoke();
	static string Txt(GameObject parent, string path) => parent.transform.Find(path).GetComponent<Text>().text;

	// Runs the flow with billing answering paid, then puts billing back to unpaid
	static void Paid(Action a)
	{
		NineGamesController.TestAnswersPaid = true;
		// Frames run inside the try so the answer is handled while the flag still says paid;
		// finally restores unpaid even when the flow throws.
		try { a(); EngineHost.RunFrames(3); } finally { NineGamesController.TestAnswersPaid = false; }
	}

	/// <summary>
	/// True only when all four canvas groups both accept interaction and block raycasts, meaning
	/// the purchase flow handed touches back.
	/// </summary>
	static bool Touchable(CoinBank b) =>
		b._CoinBankCG.interactable && b._CoinBankCG.blocksRaycasts && b._BoostBankCG.interactable && b._BoostBankCG.blocksRaycasts
		&& b._StoreCG.interactable && b._StoreCG.blocksRaycasts && b._GameOverCG.interactable && b._GameOverCG.blocksRaycasts;

	[Fact]
	public void CoinBank_ShowsPacks_PaidPurchasesAddTheirLaddoos()
	{
		Load(0);
		int success = 0;
		MainScene.Get<NewStoreManager>()._PurchaseSuccessHandler = () => success++;
		Click(MainScene.Get<StoreScreenController>()._StoreScreen, "CoinBank");
		Assert.True(bank._CoinBank.activeSelf);
		Assert.Equal("Rs. 10", Txt(bank._CoinSet1, "Button/Text"));
		Assert.Equal("Box of Laddoos (5000)", Txt(bank._CoinSet2, "CoinBankText"));
		Assert.Equal("Rs. 100", Txt(bank._CoinSet3, "Button/Text"));
		// The second pack's CostHolder holds 40, apart from its label text.
		Assert.Equal(40f, bank._CoinSet2.GetComponent<CostHolder>()._cost);
		Assert.Equal("0", bank._LaddoosPresent.text);

		// From an empty purse, the paid third pack adds 15000, and the label follows.
		Paid(() => Click(bank._CoinSet3, "Button"));
		Assert.Equal(15000, LaddooController.GetTotalLaddoos());
		Assert.Equal("15000", bank._LaddoosPresent.text);
		Assert.Equal(1, success);
		Scene.NoExceptions();
	}

	[Fact]
	public void BuyClicked_Unpaid_KeepsPurse_ReportsFailure_BlocksTouchesUntilAnswered()
	{
		Load(250);
		int code = 0, success = 0;
		bank._HandlePaymentFailure = c => code = c;
		MainScene.Get<NewStoreManager>()._PurchaseSuccessHandler = () => success++;
		bank.BuyClicked(bank._CoinSet2);
		// Checked before any frame runs: while billing is pending, each of the four groups is
		// blocked.
		Assert.False(bank._CoinBankCG.interactable || bank._BoostBankCG.blocksRaycasts || bank._StoreCG.interactable || bank._GameOverCG.blocksRaycasts);
		// The unpaid answer is handled only once frames run.
		EngineHost.RunFrames(3);
		Assert.Equal(90001, code);
		Assert.Equal(0, success);
		Assert.Equal(250, LaddooController.GetTotalLaddoos());
		Assert.True(Touchable(bank));
		Assert.Contains("Unable to Add coins = Did not buy", Scene.Log);
		Scene.NoExceptions();
	}

	[Fact]
	public void Purchases_Offline_ReportNoInternet_AndNeverReachBilling()
	{
		Load(250);
		int code = 0;
		bool? answer = null;
		bank._HandlePaymentFailure = c => code = c;
		// Static host state, so finally sets it back for later tests.
		EngineHost.InternetReachable = false;
		try
		{
			Paid(() => bank.BuyClicked(bank._CoinSet1));
			Paid(() => bank.BuyClickedWithCallBack(bank.GetPackDetails(2000), ok => answer = ok));
		}
		finally { EngineHost.InternetReachable = true; }
		Assert.Contains("Unable to Add coins = No Internet Connection", Scene.Log);
		Assert.False(answer);
		// Offline goes to the log and the no-internet pop-up, never to the failure handler.
		Assert.Equal(0, code);
		// No log line mentions PurchaseSku, so billing was not reached even though Paid asked for
		// a paid answer.
		Assert.DoesNotContain(Scene.Log, l => l.Contains("PurchaseSku"));
		Assert.True(MainScene.Get<InternetConnectionHandler>()._NoInternetPopUp.activeSelf);
		Assert.Equal(250, LaddooController.GetTotalLaddoos());
		Assert.True(Touchable(bank));
		Scene.NoExceptions();
	}

	[Fact]
	public void GetPackDetails_FirstPackCoveringTheAmount_ElseTheLast()
	{
		Load(0);
		CoinBank.CoinBankObjects[] p = bank._CoinBankObjects;
		// 1000 gives the first pack and 1001 the second, so a pack covers amounts up to and
		// including its size; 15001 is beyond every pack and gets the last.
		Assert.Same(p[0], bank.GetPackDetails(1000));
		Assert.Same(p[1], bank.GetPackDetails(1001));
		Assert.Same(p[2], bank.GetPackDetails(15000));
		Assert.Same(p[2], bank.GetPackDetails(15001));
	}

	[Fact]
	public void BoostBank_EnoughLaddoosBuysBoosts_ShortShowsPackPrice_CloseEndsFlow()
	{
		Load(1200);
		Click(GameManager.Instance._GameOverScreen, "Boost");
		Assert.Equal("0", boost._TotalBoostAvailable.text);
		// With 1200 laddoos and a cost of 500, two buys leave 1200 - 2 * 500 = 200 and two boosts.
		Assert.Equal("500", boost._BoostCostText.text);
		Click(boost._BoostPanel, "Buy");
		// Each buy closes the panel, so Boost is clicked again before the next one.
		Assert.False(boost._BoostPanel.activeSelf);
		Click(GameManager.Instance._GameOverScreen, "Boost");
		Click(boost._BoostPanel, "Buy");
		Assert.Equal(2, GangajalManager.GetTotalGangajal());
		Assert.Equal("2", boost._TotalBoostAvailable.text);
		Assert.Equal(200, LaddooController.GetTotalLaddoos());

		Click(GameManager.Instance._GameOverScreen, "Boost");
		Click(boost._BoostPanel, "Buy");
		// 200 is short of 500, so the panel offers the first pack, Rs. 10 for 1000.
		Assert.True(boost._BuyMoreLaddoosPanel.activeSelf);
		Assert.Equal("Rs. 10", boost._BuyMoreLaddoos.text);
		Assert.Equal("1000", boost._NumLaddoosPopUp.text);
		Click(boost._BuyMoreLaddoosPanel, "Close");
		Assert.False(boost._BuyMoreLaddoosPanel.activeSelf);
		Assert.False(BackButtonHandler.IsBoostBankPopUpActive);
		Assert.Equal(2, GangajalManager.GetTotalGangajal());
		Assert.Equal(200, LaddooController.GetTotalLaddoos());
		Scene.NoExceptions();
	}

	[Fact]
	public void BoostBuyPopUp_BackClosesIt_UnpaidBuysNothing_PaidBuysPackThenBoost()
	{
		Load(100);
		boost.BuyBoostClicked();
		Assert.True(BackButtonHandler.IsBoostBankPopUpActive);
		// The back press is read on a later frame, so two frames run before the checks.
		EngineHost.PressBack();
		EngineHost.RunFrames(2);
		Assert.False(boost._BuyMoreLaddoosPanel.activeSelf);
		Assert.False(BackButtonHandler.IsBoostBankPopUpActive);

		boost.BuyBoostClicked();
		// Unpaid, the panel still closes but neither purse nor boosts change.
		boost._BuyMoreLaddoosButton.onClick.Invoke();
		EngineHost.RunFrames(3);
		Assert.False(boost._BuyMoreLaddoosPanel.activeSelf);
		Assert.Equal(0, GangajalManager.GetTotalGangajal());
		Assert.Equal(100, LaddooController.GetTotalLaddoos());

		boost.BuyBoostClicked();
		// Paid, 100 + 1000 from the first pack - 500 for the boost leaves 600 and one boost.
		Paid(() => boost._BuyMoreLaddoosButton.onClick.Invoke());
		Assert.False(boost._BuyMoreLaddoosPanel.activeSelf);
		Assert.Equal(1, GangajalManager.GetTotalGangajal());
		Assert.Equal(600, LaddooController.GetTotalLaddoos());
		// The game over Restart button is usable again after the paid flow.
		Assert.True(GameManager.Instance._GameOverScreen.transform.Find("Restart").GetComponent<Button>().interactable);
		Scene.NoExceptions();
	}
}
