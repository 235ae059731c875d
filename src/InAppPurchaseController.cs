/*
 * Sells premium packs in two modes and grants them after purchase. Each Buy method passes a store
 * product ID and its button to BuyInApp. In normal mode BuyInApp hands the ID to
 * PurchaseStoreController; in SMS mode it opens the SMS window through the window controller and
 * fills it with that button's SmsInAppData. SwitchInAppMode flips the mode and redraws every
 * price. PurchaseItem matches an ID against the same constants, adds gold, keys or stats, shows a
 * popup at the button, refreshes texts, saves and logs the sale.
 */
using Firebase.Analytics;
using GameAnalyticsSDK;
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class InAppPurchaseController : MonoBehaviour
{
    public GameController gameController;
    public CharacterStatsInformationDisplayer characterStatsInformationDisplayer;

    public InAppButton Button500Gold;
    public InAppButton ButtonGoldKey;
    public InAppButton Button1200Gold;
    public InAppButton Button2000Gold;
    public InAppButton Button3000Gold;
    public InAppButton Button4500GoldAndKey;
    public InAppButton Button100Defense;
    public InAppButton Button100Attack;
    public InAppButton Button5000GoldAndKeyAnd100DefenseAnd100Attack;

    public Text inAppModeText;
    public GameWindow smsWindow;
    public GameObject buyWithSmsButton;

    /// <summary>
    /// False means store purchases with USD prices; true means SMS purchases with PLN prices.
    /// </summary>
    bool isSMSMode = false;

    public void SwitchInAppMode()
    {
        isSMSMode = !isSMSMode;
        UpdateInAppWindow();
    }

    private void UpdateInAppWindow()
    {
        inAppModeText.text = isSMSMode ? "Normalne zakupy" : "Kup SMS-em";
        // Every button gets the same flag, so in SMS mode all of them show PLN and otherwise all
        // show USD.
        ButtonGoldKey.ChangePrice(isSMSMode);
        Button1200Gold.ChangePrice(isSMSMode);
        Button2000Gold.ChangePrice(isSMSMode);
        Button3000Gold.ChangePrice(isSMSMode);
        Button4500GoldAndKey.ChangePrice(isSMSMode);
        Button500Gold.ChangePrice(isSMSMode);
        Button100Defense.ChangePrice(isSMSMode);
        Button100Attack.ChangePrice(isSMSMode);
        Button5000GoldAndKeyAnd100DefenseAnd100Attack.ChangePrice(isSMSMode);
    }

    public void BuyInApp500Gold()
    {
        BuyInApp(PurchaseStoreController.inApp500Gold, Button500Gold);
    }

    public void BuyInApp1200Gold()
    {
        BuyInApp(PurchaseStoreController.inApp1200Gold, Button1200Gold);
    }

    public void BuyInAppGoldKey()
    {
        BuyInApp(PurchaseStoreController.inApp1GoldKey, ButtonGoldKey);
    }

    public void BuyInApp2000Gold()
    {
        BuyInApp(PurchaseStoreController.inApp2000Gold, Button2000Gold);
    }

    public void BuyInApp3000Gold()
    {
        BuyInApp(PurchaseStoreController.inApp3000Gold, Button3000Gold);
    }

    public void BuyInApp4500GoldAndKey()
    {
        BuyInApp(PurchaseStoreController.inApp4500GoldAndKey, Button4500GoldAndKey);
    }

    public void BuyInApp100Defense()
    {
        BuyInApp(PurchaseStoreController.inApp100Defense, Button100Defense);
    }

    public void BuyInApp100Attack()
    {
        BuyInApp(PurchaseStoreController.inApp100Attack, Button100Attack);
    }

    public void BuyInApp5000GoldAndKeyAnd100AttackAnd100Defense()
    {
        BuyInApp(PurchaseStoreController.inApp5000GoldAndKeyAnd100DefenseAnd100Attack, Button5000GoldAndKeyAnd100DefenseAnd100Attack);
    }

    /// <summary>
    /// In SMS mode no store call is made. UpdateSmsData runs at once, while ShowWindow has only
    /// started the fade, so the data is normally in place before the window appears.
    /// </summary>
    private void BuyInApp(string productID, InAppButton inAppButton)
    {
        if (!isSMSMode)
        {
            PurchaseStoreController.BuyProductID(productID);
        }
        else
        {
            gameController.gameWindowsController.ShowWindow(smsWindow);
            smsWindow.GetComponent<SmsCanvasController>().UpdateSmsData(inAppButton.GetSMSData());
        }
    }

    /// <summary>
    /// Returns true only when the ID exactly matches one of the nine product constants, case
    /// included. Any other ID, null among them, grants nothing and returns false.
    /// </summary>
    public bool PurchaseItem(string purchaseId)
    {
        if (String.Equals(purchaseId, PurchaseStoreController.inApp500Gold, StringComparison.Ordinal))
        {
            gameController.player.gold += 500;
            gameController.popupController.ShowPopup(Button500Gold.transform.position, 500, Items.Gold);
            characterStatsInformationDisplayer.UpdateTexts();
            // Each branch calls SaveGame after changing the player; some do this before the
            // analytics calls and some after.
            gameController.SaveGame();
            FirebaseAnalytics.LogEvent("PremiumShop", "Gold", 500);
            // GameAnalytics takes the amount in cents, so 99 records 0.99 USD; every branch below
            // uses the same scale.
            GameAnalytics.NewBusinessEvent("USD", 99, "Gold", purchaseId, "PremiumShop");
            return true;
        }
        else if (String.Equals(purchaseId, PurchaseStoreController.inApp1200Gold, StringComparison.Ordinal))
        {
            gameController.player.gold += 1200;
            gameController.popupController.ShowPopup(Button1200Gold.transform.position, 1200, Items.Gold);
            characterStatsInformationDisplayer.UpdateTexts();
            gameController.SaveGame();
            FirebaseAnalytics.LogEvent("PremiumShop", "Gold", 1200);
            GameAnalytics.NewBusinessEvent("USD", 199, "Gold", purchaseId, "PremiumShop");
            return true;
        }
        else if (String.Equals(purchaseId, PurchaseStoreController.inApp1GoldKey, StringComparison.Ordinal))
        {
            // This pack raises the blue, green and silver key counts by one each, while the popup
            // shows a single gold key.
            gameController.player.BlueKeys++;
            gameController.player.GreenKeys++;
            gameController.player.SilverKeys++;
            gameController.popupController.ShowPopups(ButtonGoldKey.transform.position, Key.Type.Gold, 1);
            characterStatsInformationDisplayer.UpdateTexts();
            FirebaseAnalytics.LogEvent("PremiumShop", "Key", 1);
            GameAnalytics.NewBusinessEvent("USD", 99, "Key", purchaseId, "PremiumShop");
            gameController.SaveGame();
            return true;
        }
        else if (String.Equals(purchaseId, PurchaseStoreController.inApp2000Gold, StringComparison.Ordinal))
        {
            gameController.player.gold += 2000;
            gameController.popupController.ShowPopup(Button2000Gold.transform.position, 2000, Items.Gold);
            characterStatsInformationDisplayer.UpdateTexts();
            gameController.SaveGame();
            FirebaseAnalytics.LogEvent("PremiumShop", "Gold", 2000);
            GameAnalytics.NewBusinessEvent("USD", 299, "Gold", purchaseId, "PremiumShop");
            return true;
        }
        else if (String.Equals(purchaseId, PurchaseStoreController.inApp3000Gold, StringComparison.Ordinal))
        {
            gameController.player.gold += 3000;
            gameController.popupController.ShowPopup(Button3000Gold.transform.position, 3000, Items.Gold);
            characterStatsInformationDisplayer.UpdateTexts();
            gameController.SaveGame();
            FirebaseAnalytics.LogEvent("PremiumShop", "Gold", 3000);
            GameAnalytics.NewBusinessEvent("USD", 399, "Gold", purchaseId, "PremiumShop");
            return true;
        }
        else if (String.Equals(purchaseId, PurchaseStoreController.inApp4500GoldAndKey, StringComparison.Ordinal))
        {
            gameController.player.BlueKeys++;
            gameController.player.GreenKeys++;
            gameController.player.SilverKeys++;
            gameController.player.gold += 4500;
            // The popup gets the gold amount, then the key count.
            gameController.popupController.ShowPopups(Button4500GoldAndKey.transform.position, 4500, 1);
            characterStatsInformationDisplayer.UpdateTexts();
            FirebaseAnalytics.LogEvent("PremiumShop", "Gold", 4500);
            GameAnalytics.NewBusinessEvent("USD", 599, "Gold", purchaseId, "PremiumShop");
            gameController.SaveGame();
            return true;
        }
        else if (String.Equals(purchaseId, PurchaseStoreController.inApp100Attack, StringComparison.Ordinal))
        {
            gameController.player.attack += 100;
            gameController.popupController.ShowPopup(Button100Attack.transform.position, 100, Items.Attack);
            characterStatsInformationDisplayer.UpdateTexts();
            gameController.SaveGame();
            FirebaseAnalytics.LogEvent("PremiumShop", "Attack", 100);
            GameAnalytics.NewBusinessEvent("USD", 299, "Attack", purchaseId, "PremiumShop");
            return true;
        }
        else if (String.Equals(purchaseId, PurchaseStoreController.inApp100Defense, StringComparison.Ordinal))
        {
            gameController.player.defense += 100;
            gameController.popupController.ShowPopup(Button100Defense.transform.position, 100, Items.Defence);
            characterStatsInformationDisplayer.UpdateTexts();
            gameController.SaveGame();
            FirebaseAnalytics.LogEvent("PremiumShop", "Defense", 100);
            GameAnalytics.NewBusinessEvent("USD", 299, "Defense", purchaseId, "PremiumShop");
            return true;
        }
        else if (String.Equals(purchaseId, PurchaseStoreController.inApp5000GoldAndKeyAnd100DefenseAnd100Attack, StringComparison.Ordinal))
        {
            gameController.player.BlueKeys++;
            gameController.player.GreenKeys++;
            gameController.player.SilverKeys++;
            gameController.player.gold += 5000;
            gameController.player.defense += 100;
            gameController.player.attack += 100;
            // The popup gets gold, the key count, then the two 100-point stat gains.
            gameController.popupController.ShowPopups(Button5000GoldAndKeyAnd100DefenseAnd100Attack.transform.position, 5000, 1, 100, 100);
            characterStatsInformationDisplayer.UpdateTexts();
            gameController.SaveGame();
            // Unlike the other branches, this logs one "MegaPack" unit rather than an amount.
            FirebaseAnalytics.LogEvent("PremiumShop", "MegaPack", 1);
            GameAnalytics.NewBusinessEvent("USD", 999, "MegaPack", purchaseId, "PremiumShop");
            return true;
        }
        return false;
    }
}
