using System;
using Mimenia.SDK.GUI;
using Mimenia.SDK.IAP;
using Mimenia.SDK.Tools;
using UnityEngine;

/// <summary>
/// Plays each job of the game on a fresh scene, as the engine and a player would, and prints one
/// line for what it did.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scene s = new Scene().Start();
        s.mobWindow.settings = 0;
        s.mobWindow.Open();
        Host.Run(0.5f);
        string shown = string.Format("alpha {0:0.00} at sibling {1}, window at {2}", BackAlpha(s), s.backdrop.transform.GetSiblingIndex(), s.mobWindow.transform.GetSiblingIndex());
        s.mobWindow.Close();
        Host.Run(0.5f);
        Print("window opens over the backdrop", "{0}; closed, backdrop shown: {1}", shown, s.backdrop.GetComponent<UnityEngine.UI.Image>().enabled);

        s = new Scene().Start();
        Vector2 mapClick = new Vector2(-1f, -1f);
        s.backdrop.MapClick += _point => mapClick = _point;
        s.mobWindow.Open();
        s.roadEditor.Open();
        Host.Click(s.backdrop.gameObject, new Vector2(3f, 4f));
        s.roadEditor.Close();
        Host.Click(s.backdrop.gameObject);
        Print("backdrop tapped", "road editor open: map click at ({0}, {1}); closed: mob window open {2}", mapClick.x, mapClick.y, s.mobWindow.gameObject.activeSelf);

        s = new Scene().Start();
        s.trainingWindow.PlayAnim(TraningAnimationEnum.sowFields);
        Host.Click(s.backdrop.gameObject);
        bool refused = s.trainingWindow.gameObject.activeSelf;
        Host.Run(1.9f);
        bool ok = s.trainingOk.enabled;
        Host.Click(s.trainingOk.gameObject);
        Print("training animation", "\"{0}\", close refused {1}, OK after 1.9 s of 3 s {2}, OK closes {3}", s.trainingTitle.text, refused, ok, !s.trainingWindow.gameObject.activeSelf);

        s = new Scene().Start();
        s.mobWindow.Open();
        s.mobWindow.ShowMob();
        Transform mob = s.mobParent.transform.GetComponentsInChildren<UnitAppearance>(true)[0].transform;
        s.mobWindow.Close();
        Print("mob window", "shows {0} on layer {1} under {2}; closed, shown {3}", mob.name, mob.gameObject.layer, mob.parent.name, mob.gameObject.activeSelf);

        s = new Scene().Start();
        int clicks = 0;
        s.friendlyButton.Init(null, "Plant", 5, true);
        Host.Click(s.friendlyClick.gameObject);
        s.friendlyButton.Init(() => clicks++, "Harvest", 10, false);
        Host.Click(s.friendlyClick.gameObject);
        Print("friendly button", "\"{0}\" x{1}, done {2}, clicks {3}", s.friendlyText.text, s.friendlyReward.text, s.friendlyDone.gameObject.activeSelf, clicks);

        s = new Scene().Start();
        s.snow.InitCount();
        string count = s.snowCount.text;
        s.snow.IncrementCount();
        Camera camera = s.gameCamera.GetComponent<Camera>();
        Print("small UI scripts", "snow {0} then {1}; camera {2}, FakeOrthoCamera left {3}", count, s.snowCount.text, camera.transparencySortMode, s.gameCamera.GetComponent<FakeOrthoCamera>() != null);

        s = new Scene().Start();
        Player.Current.Load(null);
        string picked = s.mainOfferSale.text;
        Host.Run(5.5f, 0.5f);
        bool popped = s.offerWindow.gameObject.activeSelf;
        s.offerWindow.Close();
        Host.Run(61f, 0.5f);
        bool stopped = !s.mainInterface.SpecialOfferButton.gameObject.activeSelf;
        Host.Run(31f, 0.5f);
        Print("special offer", "sale {0}, window popped up {1}, stopped after 60 s {2}, next offer after the cooldown {3}", picked, popped, stopped, s.mainInterface.SpecialOfferButton.gameObject.activeSelf);

        s = new Scene().Start();
        Player.Current.Load(null);
        long running = SpecialOffers.offertime;
        JsonObject saved = Player.Current.Save();
        Player.Current.Load(new JsonObject());
        Player.Current.Load(saved);
        Print("offers saved", "ends at {0}, reloaded ends at {1}", running, SpecialOffers.offertime);

        s = new Scene().Start();
        Player.Current.Load(null);
        Host.Click(s.mainInterface.SpecialOfferButton.gameObject);
        string window = string.Format("{0} diamonds {1} -> {2} ({3}), {4} left", s.offerAmount.text, s.offerOldPrice.text, s.offerNewPrice.text, s.offerSale.text, s.offerTime.text);
        Host.Click(s.offerBuy.gameObject);
        Print("offer window", "{0}; bought unpaid: paid {1}, window open {2}", window, BankBundles.BuySum, s.offerWindow.gameObject.activeSelf);

        s = new Scene().Start();
        long returnTime = 0;
        int returned = 0;
        s.vehicle.Summon(() => returned++);
        returnTime = s.vehicle.ReturnTime - Clocks.time;
        Host.Run(15f);
        Print("vehicle summoned", "due in {0} s; home at {1}, available {2}, returned {3}", returnTime, s.vehicle.transform.position, s.vehicle.available, returned);

        s = new Scene().Start();
        s.vehicle.PlayFirstAppearance();
        Host.Run(3f);
        Print("first appearance", "vehicle at {0}, camera at {1}", s.vehicle.transform.position, s.gameCamera.transform.position);

        s = new Scene().Start();
        s.vehicle.Summon();
        Host.Run(15f);
        s.vehicle.Send(() => returned++);
        returnTime = s.vehicle.ReturnTime - Clocks.time;
        Host.Run(5f);
        string way = string.Format("{0} s left on the way", s.vehicle.TimeInWay());
        Host.Run(25f);
        Print("vehicle sent", "due in {0} s, {1}; home at {2}, returned {3}", returnTime, way, s.vehicle.transform.position, returned);

        s = new Scene().Start();
        s.vehicle.ToggleTilt(true);
        s.vehicle.transform.rotation = Quaternion.Euler(0f, 30f, 0f);
        Host.Step(0.02f);
        float tilt = s.tiltPivot.localRotation.eulerAngles.z;
        s.vehicle.ToggleTilt(false);
        s.vehicle.Wiggle(true);
        Host.Run(0.2f);
        float wiggle = s.wigglePivot.localPosition.y;
        s.vehicle.Wiggle(false);
        Host.Run(1f);
        Print("tilt and wiggle", "tilt {0:0.0}°, wiggle up {1:0.000}, at rest {2:0.000}", tilt, wiggle, s.wigglePivot.localPosition.y);
    }

    private static float BackAlpha(Scene _scene)
    {
        return _scene.backdrop.GetComponent<UnityEngine.UI.Image>().color.a;
    }

    private static void Print(string _job, string _format, params object[] _arguments)
    {
        Console.WriteLine(_job + ": " + string.Format(_format, _arguments));
    }
}
