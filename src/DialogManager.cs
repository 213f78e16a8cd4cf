/*
 * Keeps a name-to-dialog registry and a stack of open dialogs, showList, in static fields. Only
 * the last entry in showList is active; earlier entries are deactivated while it is on top and
 * re-shown when it is removed. A shared DialogShadow object sits behind the stack, turned on with
 * the first dialog and off when the stack empties. Initialize must run before any show or hide
 * call, because it is what finds the shadow.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Dialog manager.
/// Add UI/Dialogs/DialogManager.prefab to scene. 
/// This object will do all work - store all dialogs, show dialog 
/// and manage current dialogs. 
/// </summary>
public class DialogManager : MonoBehaviour {
	[HideInInspector]
	public static Dictionary<string, Dialog> dialogs = new Dictionary<string, Dialog>();
	public static List<Dialog> showList = new List<Dialog>();
	public Dialog[] list;

	public DialogManager Instance;

	public void Awake()
	{
		Instance = this;
		
	}

	public void Start()
	{
		for (int i = 0; i < list.Length; i++)
			list[i].Awake();

    }
    

    #region Manager
    public static GameObject shad;
	public static void Initialize(){
        shad = GameObject.Find("DialogShadow");
		RectTransform shadowPanel = shad.transform.FindChild("Panel").GetComponent<RectTransform>();
		// Centres the panel and sizes it to the screen in pixels, so the shadow covers the whole
		// display behind the dialogs.
		shadowPanel.position = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		shadowPanel.sizeDelta = new Vector2(Screen.width, Screen.height);
        shad.SetActive(false);
    }

	public static  void RegisterDialog(Dialog dialog)
	{
		if (dialogs == null) {
			dialogs = new Dictionary<string, Dialog>();
		}

		string dialogName = dialog.dialogName;

		// Duplicate names are ignored, so the first dialog registered under a name keeps it.
		if (dialogs.ContainsKey (dialogName)) {
			return;
		}

		dialogs.Add (dialogName, dialog);
    }

	public static void UnloadDialog(Dialog dialog)
	{
		string dialogName = dialog.dialogName;

		if (dialogs.ContainsKey (dialogName)) {
			dialogs.Remove(dialogName);
		}
	}

	public static void ShowDialog(Dialog dialog)
	{
        // An already-open dialog is moved to the top. With showList [A, B], ShowDialog(A) hides B
        // and shows A, giving [B, A].
        showList.Remove(dialog);
        foreach (Dialog d in showList)
        {
            d.gameObject.SetActive(false);

        }

        showList.Add(dialog);
        showList[showList.Count - 1].gameObject.SetActive(true);
        showList[showList.Count - 1].Show();
        if (shad.activeSelf == false)
            shad.SetActive(true);
    }

    public static void ShowDialog(string dialogName)
	{
		if (dialogs.ContainsKey (dialogName)) {
			ShowDialog(dialogs[dialogName]);		
		}
		else{
			Debug.LogError("Dialog " + dialogName + " non registered!");
		}

	}

    public static void HideDialog(Dialog dialog)
    {
        if (showList.Count > 0 && showList.IndexOf(dialog) >= 0)
        {
            dialog.OnHide();
            dialog.gameObject.SetActive(false);
            
            showList.Remove(dialog);
            if (showList.Count > 0)
            {
                showList[showList.Count - 1].gameObject.SetActive(true);
                showList[showList.Count - 1].Show();
            }
            else
            {
                shad.SetActive(false);
            }
         
        }
    }
    public static void HideAll()
    {
        while (showList.Count > 0)
        {
            showList[0].OnHide();
            showList[0].gameObject.SetActive(false);
            // Empties the stack from the bottom, so the top dialog is re-shown after each removal.
            // With [A, B, C], C gets Show() twice before its own OnHide, then the shadow goes off.
            showList.Remove(showList[0]);
            if (showList.Count > 0)
            {
                showList[showList.Count - 1].gameObject.SetActive(true);
                showList[showList.Count - 1].Show();
            }
            else
            {
                shad.SetActive(false);
            }
         
        }
    }

	public static void HideDialog(string dialogName)
	{
		
		if (dialogs.ContainsKey(dialogName))
		{
			HideDialog(dialogs[dialogName]);
		}
	}

    public static void HideCurrentDialog()
    {
        // Hides the top entry as HideDialog does: its OnHide runs, and the shadow goes off when the
        // stack becomes empty.
        if (showList.Count > 0)
        {
            HideDialog(showList[showList.Count - 1]);
        }
    }
    #endregion
}
