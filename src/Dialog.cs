/*
 * Base of every dialog. Awake registers it with DialogManager under its type name and makes the
 * close button hide it; Show, called by DialogManager when the dialog comes on top, lays it out
 * and plays its show animation. A dialog is made through SetInstance, from the prefab
 * Dialogs/<type name>, and kept when hidden, unless it is destroyable: then hiding destroys it and
 * its Instance is made again the next time it is needed.
 */
using UnityEngine;
using UnityEngine.UI;

public class Dialog : MonoBehaviour
{
	public string dialogName;
	public bool animatedShow = true;
	public bool destroyable;
	public Button buttonClose;
	public Animator animator;

	/// <summary>
	/// Creates the dialog from its prefab. Its Awake sets the subclass's instance; it starts
	/// hidden until DialogManager shows it.
	/// </summary>
	public static void SetInstance<T>(out T instance) where T : Dialog
	{
		instance = ((GameObject)Instantiate(Resources.Load("Dialogs/" + typeof(T).Name))).GetComponent<T>();
		instance.gameObject.SetActive(false);
	}

	/// <summary>
	/// May run twice (DialogManager.Start calls it for the scene's dialogs), so the close handler
	/// is removed before it is added.
	/// </summary>
	public virtual void Awake()
	{
		dialogName = GetType().Name;
		DialogManager.RegisterDialog(this);
		buttonClose.onClick.RemoveListener(OnBtnCloseClick);
		buttonClose.onClick.AddListener(OnBtnCloseClick);
	}

	protected virtual void Start()
	{
	}

	public void OnBtnCloseClick()
	{
		DialogManager.HideDialog(this);
	}

	protected void Initialize()
	{
		setCenterPos();
		setScale();
	}

	public virtual void OnScreenSizeChanged()
	{
	}

	/// <summary>
	/// Places the dialog at the centre of the screen, in pixels.
	/// </summary>
	protected virtual void setCenterPos()
	{
		GetComponent<RectTransform>().position = new Vector3(Screen.width / 2, Screen.height / 2, 0);
	}

	/// <summary>
	/// The prefab's own scale is kept; dialogs that fit themselves to the screen override this.
	/// </summary>
	protected virtual void setScale()
	{
	}

	public virtual void Show()
	{
		Initialize();
		if (animatedShow)
			animator.Play("show");
	}

	public virtual void OnHide()
	{
		if (destroyable)
			DestroyDialog();
	}

	public virtual void DestroyDialog()
	{
		DialogManager.UnloadDialog(this);
		Destroy(gameObject);
	}
}
