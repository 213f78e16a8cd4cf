/*
 * Announces a booster that becomes available on the current level and gives the player its
 * starting stock. InitInfo shows the dialog only on the first attempt at that level and registers
 * it with LevelCompleted, so hiding it tells the end-of-game sequence to continue.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoosterUnlocked : Dialog
{
    private static BoosterUnlocked _instance;
    public Image popupBG;
    public Button buttonContinue;
    public Text textFeidlContinue;
    public Text tf_name;
    public Text tf_booster_name;
    public Image boosterIconHolder;
    public Image icon;
    public Text tf_title;


    public static BoosterUnlocked Instance
    {
        get
        {
            if (_instance == null) SetInstance(out _instance);
            return _instance;
        }
    }

    public override void Awake()
    {
        _instance = this;
        buttonClose = gameObject.transform.FindChild("buttonClose").gameObject.GetComponent<Button>();
        base.Awake();
        buttonContinue.onClick.AddListener(OnButtonContinueClick);

        GameEvents.OnLocanizationChanged += UpdateLocalization;
        UpdateLocalization();
    }

    private void OnButtonContinueClick()
    {
        SoundCollection.PlaySound("sound_click_button");
        DialogManager.HideDialog(this);
    }

    public void UpdateLocalization()
    {
        tf_title.text = Localization.t("popup_booster_unlocked_title");
        textFeidlContinue.text = Localization.t("button_continue");
    }

    void Update()
    {

    }

    public void InitInfo()
    {
        // Stops at the first booster whose levelNeed matches the current level. The second test
        // holds only for the next unplayed level: with 4 levels in history, level 5 qualifies and
        // a replay of level 3 does not.
        for (int i = 0; i < Booster.list.Length; i++)
        {
            if (Level.current.id == Booster.list[i].levelNeed && Main.user.levelsHistory.Count + 1 == Level.current.id)
            {
                DialogManager.ShowDialog(this);
                LevelCompleted.Instance.dialogsToClose.Add(this);
                Booster booster = Booster.list[i];
                // Sets the count to the shop pack size rather than adding to it.
                booster.count = ShopGoods.GetItemById(booster.id).count;
                booster.SetIcon(icon);
                tf_name.text = booster.hintText;
                tf_booster_name.text = booster.title;
                break;
            }
        }
    }

    public override void OnHide()
    {
        // Acts only while still registered, so EndGameDialogClosed fires once per InitInfo.
        if (LevelCompleted.Instance.dialogsToClose.Contains(this))
        {
            LevelCompleted.Instance.dialogsToClose.Remove(this);
            GameEvents.EndGameDialogClosed();
        }
    }

    public override void DestroyDialog()
    {
        GameEvents.OnLocanizationChanged -= UpdateLocalization;
        _instance = null;
        base.DestroyDialog();
    }
}
