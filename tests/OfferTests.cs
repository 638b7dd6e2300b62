/*
 * Tests the special offer from a player's load through its popup, end, cooldown, save and
 * purchase. Each test uses a fresh Scene whose game time moves only through Host.Run frames.
 * Loaded puts the level and paid sum in place before Player.Current.Load, then runs one second, so
 * each test starts with an offer already picked and its button up. Results are read from shown
 * objects, texts and the static SpecialOffers times. The paid test switches BillingService to paid
 * and back in finally.
 */
using System;
using Billing;
using Mimenia.SDK.IAP;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;
using UnityEngine;
using Xunit;

public class OfferTests {
    // Frames of half a second at most, since an offer stops only on the second it ends.
    private static Scene Loaded(int _level = 1, long _paid = 0) {
        Scene s = new Scene().Start();
        Player.Current.level = _level;
        // BuySum is static and counts as the paid sum in offer choice: 10 here gives -60% where 0
        // gives -50%.
        BankBundles.BuySum = _paid;
        Player.Current.Load(null);
        // The second runs as two frames, and the time label then reads 00:00:5x, so the offer runs
        // for about a minute.
        Host.Run(1f, 0.5f);
        return s;
    }

    /// <summary>
    /// activeSelf reads the object's own flag, so a shown child of a hidden parent still counts as
    /// shown.
    /// </summary>
    private static bool Shown(Component _component) => _component.gameObject.activeSelf;

    [Fact]
    public void OfferRunsPopsUpStopsAndComesAgainAfterTheCooldown() {
        Scene s = Loaded();
        Assert.True(Shown(s.mainInterface.SpecialOfferButton));
        Assert.Equal("-50%", s.mainOfferSale.text);
        Assert.StartsWith("00:00:5", s.mainOfferTime.text);
        Assert.False(Shown(s.offerWindow));
        // The popup is due about five and a half seconds in. Sixty more seconds pass the offer's
        // end and take down both popup and button, and the button is back within the next thirty.
        Host.Run(4.5f, 0.5f);
        Assert.True(Shown(s.offerWindow));
        Host.Run(60f, 0.5f);
        Assert.False(Shown(s.offerWindow) || Shown(s.mainInterface.SpecialOfferButton));
        Host.Run(30f, 0.5f);
        Assert.True(Shown(s.mainInterface.SpecialOfferButton));
        // Ended in one long frame, it still starts the cooldown.
        Host.Run(140f, 70f);
        Assert.True(SpecialOffers.timeout > 0);
    }

    [Fact]
    public void FirstOfferInListOrderWhoseLevelAndPaysFitIsPicked() {
        Assert.Equal("-50%", Loaded(1, 0).mainOfferSale.text);
        // At level 1 the pick changes with pays: 0 and 51 give -50% while 10 gives -60%. Level 5
        // with 51 gives -20%.
        Assert.Equal("-60%", Loaded(1, 10).mainOfferSale.text);
        Assert.Equal("-50%", Loaded(1, 51).mainOfferSale.text);
        Assert.Equal("-20%", Loaded(5, 51).mainOfferSale.text);
        // Level 0 fits no offer, so nothing shows and the save holds an empty offers object until
        // LevelUp and one more second.
        Scene s = Loaded(0);
        Assert.False(Shown(s.mainInterface.SpecialOfferButton));
        Assert.Empty((JsonObject)Player.Current.Save()["offers"]);
        Player.Current.LevelUp();
        Host.Run(1f, 0.5f);
        Assert.Equal("-50%", s.mainOfferSale.text);
    }

    [Fact]
    public void PopupWaitsForStoryQuestsAndOpenWindows() {
        Scene s = new Scene().Start();
        Player.Current.Quests.QuestsStory.playing.Add("intro");
        Player.Current.Load(null);
        // Six seconds passes the usual popup moment, yet a playing story quest holds it back, and
        // then the open mob window does the same.
        Host.Run(6f, 0.5f);
        Assert.False(Shown(s.offerWindow));
        s.mobWindow.Open();
        Host.Run(15f, 0.5f);
        Assert.False(Shown(s.offerWindow));
        Player.Current.Quests.QuestsStory.playing.Clear();
        s.mobWindow.Close();
        // With both blockers gone, the popup follows within five and a half seconds.
        Host.Run(5.5f, 0.5f);
        Assert.True(Shown(s.offerWindow));
    }

    [Fact]
    public void SavedTimersComeBackOnLoad() {
        Scene s = Loaded();
        // offertime is the running offer's end. An empty save starts a new offer with another end,
        // while the saved object restores the same value.
        long ends = SpecialOffers.offertime;
        JsonObject running = Player.Current.Save();
        Host.Run(10f, 0.5f);
        Player.Current.Load(new JsonObject());
        Assert.NotEqual(ends, SpecialOffers.offertime);
        Player.Current.Load(running);
        Assert.Equal(ends, SpecialOffers.offertime);

        // Fifty-one more seconds take the offer past its end and into the cooldown held in
        // timeout.
        Host.Run(51f, 0.5f);
        long cooldown = SpecialOffers.timeout;
        JsonObject cooling = Player.Current.Save();
        // An empty save carries no cooldown, so the button comes straight back; reloading the
        // cooling save hides it again.
        Player.Current.Load(new JsonObject());
        Assert.True(Shown(s.mainInterface.SpecialOfferButton));
        Player.Current.Load(cooling);
        Assert.Equal(cooldown, SpecialOffers.timeout);
        Assert.False(Shown(s.mainInterface.SpecialOfferButton));
    }

    [Fact]
    public void OfferWindowShowsTheOfferAndItsButtonsCloseIt() {
        Scene s = Loaded();
        Host.Click(s.mainInterface.SpecialOfferButton.gameObject);
        // Amount, old price, new price, sale and icon are joined by spaces: 5.00 is half of 10.00,
        // matching -50%.
        Assert.Equal("500 10.00 5.00 -50% diamond", string.Join(" ", s.offerAmount.text, s.offerOldPrice.text, s.offerNewPrice.text, s.offerSale.text, s.offerIcon.sprite.name));
        string left = s.offerTime.text;
        // Quarter-second frames make the countdown text change within the second.
        Host.Run(1f, 0.25f);
        Assert.NotEqual(left, s.offerTime.text);
        // About two seconds into a minute-long offer the fill stays above 0.9, so it tracks time
        // left.
        Assert.InRange(s.offerSliderFill.fillAmount, 0.9f, 1f);
        Host.Click(s.offerClose.gameObject);
        // One short step lets the close go through, and the offer button is then left scaled up.
        Host.Step(0.1f);
        Assert.False(Shown(s.offerWindow));
        Assert.True(s.mainInterface.SpecialOfferButton.transform.localScale.x > 1f);

        // The store answers unpaid: nothing is bought, the window closes, the offer runs on.
        Host.Click(s.mainInterface.SpecialOfferButton.gameObject);
        Host.Click(s.offerBuy.gameObject);
        Assert.False(Shown(s.offerWindow));
        Assert.Equal(0, BankBundles.BuySum);
        Assert.True(Shown(s.mainInterface.SpecialOfferButton));
    }

    [Fact]
    public void PaidPurchaseAddsToPaysAndStopsTheOffer() {
        Scene s = Loaded();
        VirtualGood bought = null;
        Action<VirtualGood> purchased = _good => bought = _good;
        // The event is static, so the handler and the paid answer are undone in finally whether or
        // not the clicks throw.
        PlayerItems.OnGlobalPurchased += purchased;
        BillingService.AnswerPaidForTests(true);
        try {
            Host.Click(s.mainInterface.SpecialOfferButton.gameObject);
            Host.Click(s.offerBuy.gameObject);
        } finally {
            BillingService.AnswerPaidForTests(false);
            PlayerItems.OnGlobalPurchased -= purchased;
        }
        // The new price, 5, is added to a paid sum of 0, and the bought good carries the offer's
        // tag. timeout lies ahead of Clocks.time, so the cooldown has begun.
        Assert.Equal(5, BankBundles.BuySum);
        Assert.Equal("diamonds_offer", bought.tag);
        Assert.False(Shown(s.mainInterface.SpecialOfferButton));
        Assert.True(SpecialOffers.timeout > Clocks.time);
    }
}
