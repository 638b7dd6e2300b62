/*
 * Fills a reward button's texts and done flag. A null action greys the background and stops it
 * taking raycasts. Any other action is wired to the click.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISuperFriendlyButton : MonoBehaviour {

    [SerializeField] Text buttonText;
    [SerializeField] Text rewardText;
    [SerializeField] Image doneFlag;
    [SerializeField] Button button;
    [SerializeField] Image buttonBackground;

    public void Init(System.Action onClick, string text, int rewardCount, bool complete) {
        buttonText.text = text;
        rewardText.text = rewardCount.ToString();

        // Clearing first stops old actions from piling up when Init is called again on the same
        // button.
        button.onClick.RemoveAllListeners();
        doneFlag.gameObject.SetActive(complete);
        

        if (onClick != null) {
            button.onClick.AddListener(()=>onClick.Execute());
            buttonBackground.material = null;
            buttonBackground.raycastTarget = true;
        } else {
            buttonBackground.material = Materials.Get(MaterialType.Grayscale);
            buttonBackground.raycastTarget = false;
        }
        
    }
}
