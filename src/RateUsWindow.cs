/*
 * Shows the rate-the-app prompt after a level and stores the player's choice in PlayerPrefs under
 * "RateUsStatus". The prompt shows only while the stored status is Later. Whether it shows or not,
 * the level-completed screen follows, either straight away or from OnHide when the prompt closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateUsWindow : Dialog {

	static RateUsWindow _instance;
	public Image popupBG;
	public RectTransform rect;

	public Text text_title;
	public Button RateUs;
	public Button Later;
	public Button NoThanks;

	public Text text_RateUs;
	public Text text_Later;
	public Text text_NoThanks;

	public enum Status
	{
		Rate,
		Later, 
		Never
	}
	public Status status;

	public static RateUsWindow Instance {
		get{ 
			if (_instance == null) {
				SetInstance (out _instance);
			}

			return _instance;
		}
	}

	public override void Awake ()
	{
		_instance = this;

		base.Awake ();

		GameEvents.OnLocanizationChanged += UpdateLocalization;
		GameEvents.OnScreenSizeChanged += ChangeOrient;

		RateUs.onClick.AddListener (ClickRateUs);
		Later.onClick.AddListener (ClickLater);
		NoThanks.onClick.AddListener (ClickNever);

		UpdateLocalization ();
		ChangeOrient ();

		// Defaults to Later, so the prompt keeps appearing until the player picks Rate or Never.
		status = (Status)PlayerPrefs.GetInt ("RateUsStatus", (int)Status.Later);
	}

	protected override void setCenterPos ()
	{
		base.setCenterPos ();
		rect.anchoredPosition = Vector3.zero;
	}

	public void UpdateLocalization ()
	{

	}

	void ChangeOrient ()
	{
		// Uses 60% of the screen in landscape and 80% in portrait.
		if (Screen.width > Screen.height) {
			Resize (0.6f);
		} else {
			Resize (0.8f);
		}
	}

	void ClickRateUs ()
	{
		status = Status.Rate;
		PlayerPrefs.SetInt ("RateUsStatus", (int)status);
		DialogManager.HideDialog (this);
		LocalStorage.Save ();
		// Opens the app's store page through the Android market URL scheme.
		Application.OpenURL ("market://details?id=" + RateUsSetting.getAndroidID());
		EventAnalysis.flurryController.Events (EventAnalysis._RateUs_Choice, new string[]{"level", Main.user.levelsHistory.Count.ToString (), "type", "Rate" });
	}

	void ClickLater ()
	{
		status = Status.Later;
		PlayerPrefs.SetInt ("RateUsStatus", (int)status);
		EventAnalysis.flurryController.Events (EventAnalysis._RateUs_Choice, new string[]{"level", Main.user.levelsHistory.Count.ToString (), "type", "Later" });
		DialogManager.HideDialog (this);
	}

	void ClickNever ()
	{
		status = Status.Never;
		PlayerPrefs.SetInt ("RateUsStatus", (int)status);
		EventAnalysis.flurryController.Events (EventAnalysis._RateUs_Choice, new string[]{"level", Main.user.levelsHistory.Count.ToString (), "type", "Never" });
		DialogManager.HideDialog (this);
	}

	/// <summary>
	/// Scales the dialog so its background fills factor of the screen on the tighter axis. For a
	/// 500x400 background on a 1000x1600 portrait screen with 0.8: min(1.6, 3.2)=1.6.
	/// </summary>
	void Resize (float factor)
	{
		Transform window = gameObject.transform.FindChild ("popupBG");
		RectTransform windowPos = window.gameObject.GetComponent<RectTransform> ();
		float normalWidth = windowPos.sizeDelta.x;
		float normalHeight = windowPos.sizeDelta.y;

		float factorX = Screen.width / normalWidth;
		float factorY = Screen.height / normalHeight;
		float scale = Mathf.Min (factorX * factor, factorY * factor);

		RectTransform dialogRect = gameObject.GetComponent<RectTransform> ();
		dialogRect.localScale = new Vector3 (scale, scale, 1);
	}

	internal void InitInfo ()
	{
		// Offline, or with a status of Rate or Never, the prompt is skipped and the
		// level-completed screen opens directly.
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			if (status == Status.Later) {
				DialogManager.ShowDialog (this);
				return;
			}
		}

		LevelCompleted.Instance.InitInfo ();
	}

	public override void DestroyDialog ()
	{
		GameEvents.OnLocanizationChanged -= UpdateLocalization;
		GameEvents.OnScreenSizeChanged -= ChangeOrient;

		RateUs.onClick.RemoveListener (ClickRateUs);
		Later.onClick.RemoveListener (ClickLater);
		NoThanks.onClick.RemoveListener (ClickNever);

		_instance = null;
		base.DestroyDialog ();
	}

	/// <summary>
	/// Every button hides the dialog, so each choice continues to the level-completed screen.
	/// </summary>
	public override void OnHide ()
	{
		LevelCompleted.Instance.InitInfo ();
	}
}
