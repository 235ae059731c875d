/*
 * Tests for the premium shop, the SMS purchase mode and rewarded ads. Purchases are started by
 * sending the shop's BuyInApp method names as messages. The store's answer depends on
 * UnityPurchasing.ApprovePurchasesForTest, and outcomes are checked through player stats, popup
 * bubbles, the save file and log lines. Ad tests check the gold reward, the one-day cooldown text
 * and button states, and the offline state.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
	/// <summary>
	/// Looks the controller up on the "ShopWindow" object each time it is read.
	/// </summary>
	private static InAppPurchaseController Shop => Find<InAppPurchaseController>("ShopWindow");

	[Fact]
	public void StoreAnswersUnpaidSoNoPackIsGranted()
	{
		StartGame();
		// Collects every public method whose name starts with "BuyInApp" and calls each one by
		// name through SendMessage.
		foreach (string buy in typeof(InAppPurchaseController).GetMethods().Select(m => m.Name).Where(n => n.StartsWith("BuyInApp")))
			Shop.SendMessage(buy);

		// One declined payment is expected per pack, nine in all, matching the nine cases of the
		// paid-pack theory below.
		Assert.Equal(9, Host.Log.Count(line => line.EndsWith(", PaymentDeclined")));
		Assert.False(Shop.PurchaseItem("gold_500 "));
		// Gold, blue keys, attack and defense stay at their starting values of 0, 0, 10 and 10.
		Assert.Equal(new[] { 0, 0, 10, 10 }, new[] { Player.gold, Player.BlueKeys, Player.attack, Player.defense });
	}

	[Theory]
	[InlineData("BuyInApp500Gold", 500, 0, 0, 0, "+500 Gold")]
	[InlineData("BuyInApp1200Gold", 1200, 0, 0, 0, "+1200 Gold")]
	[InlineData("BuyInAppGoldKey", 0, 1, 0, 0, "+1 Gold Key")]
	[InlineData("BuyInApp2000Gold", 2000, 0, 0, 0, "+2000 Gold")]
	[InlineData("BuyInApp3000Gold", 3000, 0, 0, 0, "+3000 Gold")]
	[InlineData("BuyInApp4500GoldAndKey", 4500, 1, 0, 0, "+4500 Gold")]
	[InlineData("BuyInApp100Defense", 0, 0, 0, 100, "+100 Defence")]
	[InlineData("BuyInApp100Attack", 0, 0, 100, 0, "+100 Attack")]
	[InlineData("BuyInApp5000GoldAndKeyAnd100AttackAnd100Defense", 5000, 1, 100, 100, "+1 Gold Key")]
	public void PaidPackIsGrantedShownSavedAndLogged(string buy, int gold, int keys, int attack, int defense, string popup)
	{
		StartGame();
		// Makes the store approve the purchase, so the grant, save and analytics path runs.
		UnityPurchasing.ApprovePurchasesForTest = true;
		Shop.SendMessage(buy);
		Run(1);

		// A pack's key count goes to the silver, green and blue keys alike. Attack and defense are
		// added to a base of 10.
		Assert.Equal(new[] { gold, keys, keys, keys, 10 + attack, 10 + defense },
			new[] { Player.gold, Player.SilverKeys, Player.GreenKeys, Player.BlueKeys, Player.attack, Player.defense });
		Assert.Contains(popup, Bubbles());
		Assert.True(File.Exists(SaveFile("PLAYER")));
		Assert.True(Logged("Firebase event PremiumShop"));
		Assert.True(Logged("GameAnalytics business event USD"));
	}

	[Fact]
	public void SmsModeShowsPlnPricesAndOpensTheSmsWindow()
	{
		StartGame();
		Settle();
		GameWindowsController windows = Game.gameWindowsController;
		windows.ShowWindow(windows.shopWindow);
		Run(14);

		// After switching, the prices are shown in PLN and the mode button offers a return to
		// normal purchases.
		Shop.SwitchInAppMode();
		Assert.Equal("4.92PLN", Shop.Button500Gold.priceText.text);
		Assert.Equal("Normalne zakupy", Shop.inAppModeText.text);
		Shop.BuyInApp500Gold();
		Run(14);
		Assert.True(windows.smsWindow.isShowed);
		Assert.Equal("4.92PLN", Find<Text>("SmsPrice").text);
		// In SMS mode the buy opens the SMS window and does not log a store purchase failure.
		Assert.False(Logged("OnPurchaseFailed"));

		Shop.SwitchInAppMode();
		Assert.Equal("0.99$", Shop.Button500Gold.priceText.text);
		Assert.Equal("Kup SMS-em", Shop.inAppModeText.text);
	}

	[Fact]
	public void RewardAdGivesGoldThenWaitsADay()
	{
		StartGame();
		Settle();
		Assert.True(Game.adButton.gameObject.activeSelf);

		// One watched ad gives 100 gold, stamps watchedAd with the current time and hides both ad
		// buttons behind a 24-hour wait text.
		Game.WatchAd();
		Run(1);
		Assert.Equal(100, Player.gold);
		Assert.Contains("+100 Gold", Bubbles());
		Assert.InRange(DateTime.Now - Player.watchedAd, TimeSpan.Zero, TimeSpan.FromMinutes(1));
		Assert.False(Game.adButton.gameObject.activeSelf || Game.adButton2.activeSelf);
		Assert.Equal("Waiting for\nnext ad\n(24h remained)...", Game.waitForAdText.text);
		// Calling the button handler directly still pays 100 gold more, even while the ad buttons
		// are hidden.
		Find<AdManager>("AdManager").WatchAdButtonClicked();
		Assert.Equal(200, Player.gold);
		DateTime stamp = Player.watchedAd;

		Game.GoToLevelUp();
		Settle();
		// After moving to level-up, the ad timestamp is within a millisecond of its earlier value,
		// and the ad button stays hidden.
		Assert.InRange((stamp - Player.watchedAd).Duration(), TimeSpan.Zero, TimeSpan.FromMilliseconds(1));
		Assert.False(Game.adButton.gameObject.activeSelf);
	}

	[Fact]
	public void WithoutInternetTheAdCannotBeWatched()
	{
		// Opens the game without starting a run, then reports no internet before the first frame
		// is checked.
		Open();
		Host.InternetReachability = NetworkReachability.NotReachable;
		Run(1);

		Assert.False(Game.adButton.interactable);
		Assert.Equal(0.5f, Game.adButton2.GetComponentInChildren<SpriteRenderer>().color.a);
		Assert.True(Game.noInternetText.gameObject.activeSelf);
		Find<AdManager>("AdManager").WatchAdButtonClicked();
		Assert.Equal(0, Player.gold);
	}

	[Fact]
	public void InterstitialLoadsAndShows()
	{
		StartGame();
		Find<AdManager>("AdManager").RequestInterstitial();
		Assert.True(Logged("GameAnalytics design event ad:standard"));
	}

	[Fact]
	public void ShopWindowOpensOnlyOnce()
	{
		StartGame();
		Settle();
		Game.OpenShopWindow();
		Run(14);
		Assert.True(Game.gameWindowsController.shopWindow.isShowed);

		// A second open request is followed by one Menu press, and the shop window is expected to
		// be closed afterwards.
		Game.OpenShopWindow();
		Run(14);
		Host.PressButton("Menu");
		Run(14);
		Assert.False(Game.gameWindowsController.shopWindow.isShowed);
	}
}
