/*
 * Drives the music and sound toggles of the options box. Start shows the localized text picked by
 * labelText, which EpisodeManager.InitializeOptionsMenu sets. Each toggle handler rewrites the
 * label from the toggle's new state and updates the static MusicEnabled or SoundEnabled flag; the
 * music handler also starts or stops music.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsMenuBehaviour : MonoBehaviour
{
	
	public Toggle toggle;
	
	public StringsEnum labelText;
	
	public Text labelTextContainer;

	private void Start()
	{
		labelTextContainer.text = StringsManager.GetStringValue(labelText);
	}
	
	public void ToggleMusic()
	{
		if(!toggle.isOn)
		{
			toggle.transform.Find("Label").GetComponent<Text>().text = StringsManager.GetStringValue(StringsEnum.musicOffText);
			EpisodeManager.MusicEnabled = false;
			CommonOperations.Instance.StopMusic();
		}
		else
		{
			toggle.transform.Find("Label").GetComponent<Text>().text = StringsManager.GetStringValue(StringsEnum.musicOnText);
			EpisodeManager.MusicEnabled = true;
			CommonOperations.Instance.StartMusic();
		}
	}
	
	public void ToggleSounds()
	{
		if(!toggle.isOn)
		{
			toggle.transform.Find("Label").GetComponent<Text>().text = StringsManager.GetStringValue(StringsEnum.soundsOffText);
			EpisodeManager.SoundEnabled = false;
		}
		else
		{
			toggle.transform.Find("Label").GetComponent<Text>().text = StringsManager.GetStringValue(StringsEnum.soundsOnText);
			EpisodeManager.SoundEnabled = true;
		}
	}
}
