/*
 * Exposes the main screen through a static field set in Awake, shows or hides the special offer
 * button, and fills two labels with the offer's remaining time, as Clocks.SecToTime formats it,
 * and its discount.
 */
using Mimenia.SDK.Tools;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The main screen's interface: here its special offer button.</summary>
public class UIMainInterface : MonoBehaviour {
    public static UIMainInterface MainInterface;

    public Button SpecialOfferButton;
    [SerializeField] private Text offerTimeText;
    [SerializeField] private Text offerSaleText;

    void Awake() {
        MainInterface = this;
    }

    public void RefreshOfferButton(bool pShow) {
        SpecialOfferButton.gameObject.SetActive(pShow);
    }

    public void UpdateOfferTime(long pSeconds, int pSale) {
        offerTimeText.text = Clocks.SecToTime(pSeconds);
        // A sale of 25 reads -25%.
        offerSaleText.text = "-" + pSale + "%";
    }
}
