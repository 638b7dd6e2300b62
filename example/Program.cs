/*
 * Runs a scripted play session: each block builds or reuses a Scene, drives its features as a
 * player or the engine would, moves time on with Host.Run or Host.Step, and prints what it
 * observed through Print. There are four fresh scenes, because the Scene constructor resets the
 * player, the offer timers and the paid sum. The window, training, mob, button and snow checks all
 * share the first scene.
 */
using System;
using Mimenia.SDK.IAP;
using Mimenia.SDK.Tools;
using UnityEngine;

/// <summary>Plays each feature as the engine and a player would, and prints a line for what it did.</summary>
public static class Program {
    public static void Main() {
        Scene s = new Scene().Start();
        // Clearing the flags removes the TransparentBack that Scene gave this window, so Open
        // shows the backdrop with IsTransparentBack() false.
        s.mobWindow.settings = 0;
        s.mobWindow.Open();
        Host.Run(0.5f);
        Print("window opens", s.backImage.color.a, s.backdrop.transform.GetSiblingIndex(), s.mobWindow.transform.GetSiblingIndex());
        Vector2 tapped = default(Vector2);
        // Only the y of the captured point is printed; the first click passes (3, 4), so a
        // captured tap shows 4.
        s.backdrop.MapClick += _point => tapped = _point;
        // The road editor is HideDarkBack and ManualCloseOnly, so the first click lands while such
        // a window is open and the second after it has closed.
        s.roadEditor.Open();
        Host.Click(s.backdrop.gameObject, new Vector2(3f, 4f));
        s.roadEditor.Close();
        Host.Click(s.backdrop.gameObject);
        Host.Run(0.5f);
        Print("backdrop tapped: map click, window open, backdrop shown", tapped.y, s.mobWindow.gameObject.activeSelf, s.backImage.enabled);

        s.trainingWindow.PlayAnim(TraningAnimationEnum.sowFields);
        Host.Click(s.backdrop.gameObject);
        // Read right after the click and before any time runs, so true means the click left the
        // training window open.
        bool refused = s.trainingWindow.gameObject.activeSelf;
        Host.Run(1.9f);
        Host.Click(s.trainingWindow.OkButton.gameObject);
        Print("training: title, close refused, OK closes after 1.9 s", s.trainingTitle.text, refused, !s.trainingWindow.gameObject.activeSelf);

        s.mobWindow.Open();
        s.mobWindow.ShowMob();
        // includeInactive is true because Scene leaves mobParent inactive; without it the spawned
        // mob would not be found.
        GameObject mob = s.mobParent.GetComponentsInChildren<UnitAppearance>(true)[0].gameObject;
        s.mobWindow.Close();
        Print("mob window: mob, layer, shown after closing", mob.name, mob.layer, mob.activeSelf);

        int clicks = 0;
        s.friendlyButton.Init(null, "Plant", 5, true);
        Host.Click(s.friendlyClick.gameObject);
        s.friendlyButton.Init(() => clicks++, "Harvest", 10, false);
        Host.Click(s.friendlyClick.gameObject);
        s.snow.IncrementCount();
        Print("friendly button, snow count, camera", s.friendlyText.text, clicks, s.snowCount.text, s.gameCamera.GetComponent<Camera>().transparencySortMode);

        s = new Scene().Start();
        // A null save gives every registered part null, and a new Player reports its first load
        // through OnLoaded.
        Player.Current.Load(null);
        Host.Run(5.5f, 0.5f);
        Print("special offer: sale, time, window popped up", s.mainOfferSale.text, s.mainOfferTime.text, s.offerWindow.gameObject.activeSelf);
        Host.Run(60f, 0.5f);
        bool shown = s.mainInterface.SpecialOfferButton.gameObject.activeSelf;
        Host.Run(31f, 0.5f);
        Print("special offer: shown after 60 s, after the cooldown", shown, s.mainInterface.SpecialOfferButton.gameObject.activeSelf);
        // Saves, then loads an empty save, where every key is missing, then reloads the saved
        // data; the end time is compared before and after.
        JsonObject saved = Player.Current.Save();
        long ends = SpecialOffers.offertime;
        Player.Current.Load(new JsonObject());
        Player.Current.Load(saved);
        Print("offer saved and reloaded: ends", ends, SpecialOffers.offertime);
        Host.Click(s.mainInterface.SpecialOfferButton.gameObject);
        string window = string.Join(" ", s.offerAmount.text, s.offerOldPrice.text, s.offerNewPrice.text, s.offerSale.text, s.offerTime.text);
        // BuySum is printed to show whether this purchase was counted as paid.
        Host.Click(s.offerBuy.gameObject);
        Print("offer window, bought unpaid: paid, open", window, BankBundles.BuySum, s.offerWindow.gameObject.activeSelf);

        s = new Scene().Start();
        int returned = 0;
        s.vehicle.Summon(() => returned++);
        Host.Run(15f);
        Print("vehicle summoned: at, returned", s.vehicle.transform.position, returned);
        s.vehicle.Send(() => returned++);
        // Seconds from now, by Clocks.time, until the vehicle's ReturnTime.
        long due = s.vehicle.ReturnTime - Clocks.time;
        Host.Run(5f);
        int left = s.vehicle.TimeInWay();
        Host.Run(25f);
        Print("vehicle sent: due in, time in way out, at, returned", due, left, s.vehicle.transform.position, returned);

        s = new Scene().Start();
        s.vehicle.PlayFirstAppearance();
        Host.Run(3f);
        Print("first appearance: vehicle, camera", s.vehicle.transform.position, s.gameCamera.transform.position);
        s.vehicle.ToggleTilt(true);
        // The rotation is set after tilting is switched on, and one 0.02 s step then shows its
        // effect on the tilt pivot's z angle.
        s.vehicle.transform.rotation = Quaternion.Euler(0f, 30f, 0f);
        Host.Step(0.02f);
        float tilt = s.tiltPivot.localRotation.eulerAngles.z;
        s.vehicle.ToggleTilt(false);
        s.vehicle.Wiggle(true);
        Host.Run(0.2f);
        float wiggle = s.wigglePivot.localPosition.y;
        s.vehicle.Wiggle(false);
        Host.Run(1f);
        Print("tilt, wiggle up, at rest", tilt, wiggle, s.wigglePivot.localPosition.y);
    }

    /// <summary>
    /// Prints "feature: a, b, c", with each value turned to text by string.Join.
    /// </summary>
    private static void Print(string _feature, params object[] _values) => Console.WriteLine(_feature + ": " + string.Join(", ", _values));
}
