using UnityEngine;

/// <summary>
/// Click sound through PlayClipAtPoint, gated by the global sound setting.
/// </summary>
public class ButtonClickSoundBehaviour : MonoBehaviour 
{
	public void PlaySoundOnClick()
	{
		if(EpisodeManager.SoundEnabled)
		{
			// click sound (avoid sound removal when scene changes)
			AudioSource.PlayClipAtPoint(EpisodeManager.MouseClickClip, new Vector3());
		}
	}
}
