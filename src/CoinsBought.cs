/*
 * Coin-purchase confirmation panel that shows one coin-pack image picked by index; it hides itself
 * in Awake and either button hides it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinsBought : MonoBehaviour {

    public Text tf_title;
    public Text tf_buttonOk;
    public Image[] coins;
    public Button buttonOk;
    public Button buttonCLose;

    void Awake()
    { 
        buttonOk.onClick.AddListener(Hide);
        buttonCLose.onClick.AddListener(Hide);
        GameEvents.OnLocanizationChanged += UpdateLocalization;
        UpdateLocalization();
        Hide();
    }

    void OnDestroy()
    {
        GameEvents.OnLocanizationChanged -= UpdateLocalization;
    }

    private void UpdateLocalization()
    {
        tf_title.text = Localization.t("coins_bought_title");
        tf_buttonOk.text = Localization.t("coins_bought_button");
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show(int id)
    {
        for (int i = 0; i < coins.Length; i++)
        {
            coins[i].gameObject.SetActive(false);
        }
        // id must be a valid index into coins; every image is hidden first, so exactly one stays
        // visible.
        coins[id].gameObject.SetActive(true);
        gameObject.SetActive(true);
    }

    void Update() {
	
	}
}
