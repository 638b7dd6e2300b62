/*
 * Chooses, runs and saves a timed special offer for the current player. RefreshOffers picks the
 * first entry of offers that fits the player's level and purchase sum. StartOffer sets the static
 * end time offertime, and Update counts down to it. StopOffer then clears the offer and sets
 * timeout, a cooldown during which no new offer is picked. Save and Load keep both times under the
 * "offers" key; the offer itself is not stored and is picked again on load.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK.GUI;
using UnityEngine;
using Mimenia.SDK.Tools;
using Mimenia.SDK.IAP;
using Mimenia.SDK.Items;

namespace Mimenia.SDK.IAP {
    /// <summary>
    /// Settings for one offer: _tag names the discounted bundle and _baseTag the bundle it is
    /// priced against. Times are seconds, compared with Clocks.time.
    /// </summary>
    [Serializable]
    public class OfferType {
        public string _tag;
        public string _baseTag;
        public int LevelStart;
        public bool CheckPays = false;
        public int minPays;
        public int maxPays;
        public int offerTime = 60 * 60;             // 1 hour
        public long Cooldown = 12 * 60 * 60;      // 12 hour

        public VirtualGood myGood {
            get { return BankBundles.getByTag(_tag); }
        }

        public VirtualGood baseGood {
            get { return BankBundles.getByTag(_baseTag); }
        }

        /// <summary>
        /// Discount percent: 100 minus the offer price as a share of the base price, rounded. It is
        /// recomputed from the bundles on every read.
        /// </summary>
        public int sale {
            get { return Mathf.RoundToInt(100 - myGood._price/baseGood._price*100); }
        }
    }

    public class SpecialOffers : MonoBehaviour {
        private OfferType Offer;

        public List<OfferType> offers = new List<OfferType>();

        /// <summary>
        /// Clocks.time at which the cooldown ends, or -1 for none; offertime is the running offer's
        /// end, or -1. The offer window also reads offertime.
        /// </summary>
        public static long timeout = -1;
        public static long offertime = -1;


        /// <summary>
        /// True only while an offer is chosen, its end time has not passed and no cooldown is
        /// running.
        /// </summary>
        private bool active {
            get {
                if (Offer == null)
                    return false;

                if (offertime < Clocks.time)
                    return false;

                if (timeout > Clocks.time)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Seconds until Update's next check; OnApplicationFocus sets it below zero to force a
        /// check on the next frame.
        /// </summary>
        private float _tm = 5;


        void Start() {
            Player.OnLoaded += OnPlayerLoad;
            Player.OnLevelUp += LevelUp;
            PlayerItems.OnGlobalPurchased += OnGlobalPurchased;

            PlayerData.SerializationSubscribe<JsonObject>("offers", Save, Load);
        }

        void OnDestroy() {
            Player.OnLevelUp -= LevelUp;
            Player.OnLoaded -= OnPlayerLoad;

            PlayerItems.OnGlobalPurchased -= OnGlobalPurchased;
        }

        void OnGlobalPurchased(VirtualGood pGood)
        {
            // Buying the offered bundle ends the offer early and starts its cooldown.
            if (active && pGood.Equals(Offer.myGood))
            {
                StopOffer();
            }
        }

        void OnPlayerLoad(Player pPlayer, bool _firstLoad) {
            RefreshOffers(pPlayer.IsCurrent());
            RefreshUI();

            if (active && _firstLoad) {
                TryShowOffer();
            }
        }

        void OnApplicationFocus(bool hasFocus) {
            RefreshUI();
            _tm = -1f;
        }

        public void LevelUp(Player pPlayer) {
            RefreshOffers(pPlayer.IsCurrent());
        }

        private void TryShowOffer() {
            // The popup waits 20 instead of 5 while a story quest plays. If a window is open when
            // the wait ends, the attempt is queued with the GUI manager and restarts with a new
            // wait.
            var _lagQuest = Player.Current.Quests.QuestsStory.IsAnyPlaying();
            this.CallTimeout(() => {
                if (!GUIManager.Instance.AnyWindowsOpened(false, false, false, false))
                {
                    ShowOffer();
                }
                else
                {
                    GUIManager.Instance.CallInQueue(TryShowOffer, false, false,false,false);
                }
            }, _lagQuest ? 20 : 5);
        }

        private void ShowOffer() {
            // The offer may expire during the wait, so only the button is refreshed then.
            if (active)
            {
                GUIManager.Instance.GetWindow<UISuperOfferInterface>().Show(Offer);
            }
            else
            {
                RefreshUI();
            }
        }

        void Update() {
            if (!Player.Current.Loaded)
                return;
            
            if (_tm > 0)
                _tm -= Time.deltaTime;
            else {
                if (active || Offer != null && timeout < 0) {
                    // While an offer is active or ended with no cooldown yet, it is re-checked each tick.
                    _tm = Clocks.tillTick;

                    if (offertime <= Clocks.time) {
                        StopOffer();
                    } else {
                        UIMainInterface.MainInterface.UpdateOfferTime(offertime - Clocks.time, Offer.sale);
                    }
                } else {
                    // During a cooldown RefreshOffers is retried every 5 seconds, but it picks
                    // nothing until timeout has passed.
                    if (timeout > 0) {
                        _tm = 5;
                        RefreshOffers(Player.Current.IsCurrent());
                    } else {
                        if (timeout > Clocks.time) {
                            _tm = timeout - Clocks.time;
                        } else 
                            _tm = 1000;
                    }
                }
            }
        }

        private void StopOffer() {
            if (Offer != null) {
                offertime = -1;
                timeout = Clocks.time + Offer.Cooldown;

                Offer = null;
            }
            RefreshUI();
            _tm = Clocks.tillTick;
        }

        private void RefreshOffers(bool pIsOn) {
            // Nothing is picked during a cooldown, while an offer is active, or for a player who
            // is not current; the button is still refreshed.
            if (timeout < Clocks.time && !active && pIsOn) {
                long buySum = BankBundles.BuySum;
                int currentLevel = Player.Current.level;
                
                
                Offer = null;

                // List order is priority: the first entry within the pay range (when CheckPays is
                // set) and at or above LevelStart wins. If none fits, Offer stays null.
                for (int i = 0; i < offers.Count; i++) {
                    Offer = offers[i];

                    if (Offer != null && Offer.CheckPays) {
                        if (buySum < Offer.minPays) {
                            Offer = null;
                            continue;
                        }

                        if (buySum > Offer.maxPays) {
                            Offer = null;
                            continue;
                        }
                    }

                    if (Offer != null && Offer.LevelStart > currentLevel) {
                        Offer = null;
                        continue;
                    }

                    if (Offer != null && timeout > 0) {
                        if (Offer.Cooldown + Clocks.time < timeout) {
                            Offer = null;
                            continue;
                        }
                    }

                    if (Offer != null)
                        break;
                }

                if (Offer != null) {
                    StartOffer(Offer);
                }
            }
            RefreshUI();
            _tm = 0.5f;
        }

        private void StartOffer(OfferType pOffer) {
            // An unexpired end time, such as one restored by Load, is kept so reloading does not
            // lengthen the offer. Otherwise the offer runs offerTime from now, 3600 seconds by
            // default.
            if (offertime < Clocks.time)
                offertime = Clocks.time + pOffer.offerTime;

            timeout = -1;
            RefreshUI();
        }

        private void RefreshUI() {
            if (UIMainInterface.MainInterface == null) return;

            // Clearing first keeps at most one ShowOffer handler across repeated refreshes.
            UIMainInterface.MainInterface.SpecialOfferButton.onClick.RemoveAllListeners();

            UIMainInterface.MainInterface.RefreshOfferButton(active && Player.Active.IsCurrent());

            if (active && Player.Active.IsCurrent()) {
                UIMainInterface.MainInterface.SpecialOfferButton.onClick.AddListener(ShowOffer);
            }
        }

        JsonObject Save(Player pPlayer) {
            // Other players get null. Keys are written only for positive times, and Load turns a
            // missing key back into -1.
            JsonObject jsonObject = null;

            if (pPlayer.IsCurrent()) {
                jsonObject = new JsonObject();

                if (timeout > 0) {
                    jsonObject.Add("to", timeout);
                }
                if (offertime > 0) {
                    jsonObject.Add("ot", offertime);
                }
            }
            return jsonObject;
        }

        void Load(Player pPlayer, JsonObject _data) {
            if (pPlayer.IsCurrent()) {
                if (_data == null) {
                    offertime = -1;
                    timeout = -1;
                } else {
                    if (_data.ContainsKey("ot")) {
                        offertime = JSONHelper.Get(_data, "ot", 0L);
                    } else {
                        offertime = -1;
                    }

                    if (_data.ContainsKey("to")) {
                        timeout = JSONHelper.Get(_data, "to", 0L);
                    } else {
                        timeout = -1;
                    }
                }
                // The restored times are set before picking, so StartOffer keeps a saved end time
                // that has not passed.
                RefreshOffers(true);
            }
        }
    }
}
