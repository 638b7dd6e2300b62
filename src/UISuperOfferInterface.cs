/*
 * Popup for one special offer. Show stores the offer and opens the window; OnOpen fills amount,
 * icon, both prices, discount and time left, and hooks the buttons. Time left comes from
 * SpecialOffers.offertime, so this window counts toward the same moment as the main interface.
 * Update refreshes it twice a second and closes the window when it runs out.
 */
using Mimenia.SDK.GUI;
using UnityEngine;
using UnityEngine.UI;
using Mimenia.SDK.Tools;
using Mimenia.SDK.IAP;

public class UISuperOfferInterface : WindowBase
{
    [SerializeField] private Button closeButton;
    [SerializeField] private Button buyNowButton;
    [SerializeField] private Text timeText;
    [SerializeField] private UITimeSlider slider;
    [SerializeField] private Text saleValueText;
    [SerializeField] private Text oldPrice;
    [SerializeField] private Text newPrice;
    [SerializeField] private Text salePercent;
    [SerializeField] private Image icon;

    private OfferType myOffer;
    private float _tm = -1f;

    private void BuyDiamondsNow() {
        if (myOffer != null && myOffer.myGood != null) {
            // The purchase starts by the bundle's tag, and the window closes right after, in both
            // branches.
            IAPWrapper.Purchase(myOffer.myGood.tag);
        } else {
            Debug.LogError("offer is null");
        }

        Close();
    }

    public void Show(OfferType pOffer) {
        myOffer = pOffer;
        Open();
    }
    
    public override void OnOpen() {
        // OnClose removes these listeners, so each opening adds them once.
        buyNowButton.onClick.AddListener(BuyDiamondsNow);
        closeButton.onClick.AddListener(()=>Close());

        saleValueText.text = myOffer.myGood.amount.ToString();
        icon.sprite = ItemDatabase.instance[myOffer.myGood.id].icon;
        
        oldPrice.text = myOffer.baseGood.price;
        newPrice.text = myOffer.myGood.price; 
        
        salePercent.text = "-" + myOffer.sale + "%";
        
        timeText.text = Clocks.SecToTime(SpecialOffers.offertime - Clocks.time);
        
        base.OnOpen();
    }

    public override void OnClose() {
        myOffer = null;
        buyNowButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();

        UIMainInterface.MainInterface.SpecialOfferButton.GetComponent<EnhancedButton>().Pump();
        base.OnClose();
    }

    void Update() {
        if (_tm > 0)
            _tm -= Time.deltaTime;
        else {
            _tm = 0.5f;

            long secondsLeft = SpecialOffers.offertime - Clocks.time;

            // Clamped at zero so the slider never shows a negative value.
            if (secondsLeft <= 0) {
                secondsLeft = 0;
                Close();
            }

            if (slider != null) {
                slider.Value = (int) secondsLeft;
            }

            timeText.text = Clocks.SecToTime(SpecialOffers.offertime - Clocks.time);
        }
    }
}
