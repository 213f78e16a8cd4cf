/*
 * The sound and music switches in the status bar's settings panel. Each button turns its setting
 * of Main.user on or off; the off marks follow the settings. Awake may run twice (StatusBar calls
 * it as well), so handlers are removed before they are added.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundSettings : MonoBehaviour
{
	public Button buttonSound;
	public Button buttonMusic;
	public Image soundOff;
	public Image musicOff;

	public void Awake()
	{
		buttonSound.onClick.RemoveListener(SwitchSound);
		buttonSound.onClick.AddListener(SwitchSound);
		buttonMusic.onClick.RemoveListener(SwitchMusic);
		buttonMusic.onClick.AddListener(SwitchMusic);
		GameEvents.OnSoundSettingsChanged -= UpdateView;
		GameEvents.OnSoundSettingsChanged += UpdateView;
		UpdateView();
	}

	void SwitchSound()
	{
		Main.user.SoundSettings = !Main.user.SoundSettings;
		LocalStorage.Save();
	}

	void SwitchMusic()
	{
		Main.user.MusicSettings = !Main.user.MusicSettings;
		LocalStorage.Save();
	}

	void UpdateView()
	{
		soundOff.gameObject.SetActive(!Main.user.SoundSettings);
		musicOff.gameObject.SetActive(!Main.user.MusicSettings);
	}
}
