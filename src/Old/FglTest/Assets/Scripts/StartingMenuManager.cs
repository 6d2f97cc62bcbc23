using UnityEngine;
using System;
using System.Xml;
using UnityEngine.UI;


public class StartingMenuManager : MonoBehaviour {

	public GameObject fadePrefab;

	public GameObject optionsMenu;
	public GameObject creditsMenu;
	public Button continueButton;
	
	public AudioClip mouseClickClip;	

	public GameObject considerationsBox;

	public GameObject kongregateWrapperPrefab;

	public string saveGameName = "Test";

	// fgl anit-hack
	public bool antiHackActive = true;
	public string[] antiHackUrls;
	public bool fglAntiHackMessage;
    public bool isKongregate = true;

	// public references
	public static GameObject OptionsMenu { get; set; }
	public static GameObject CreditsMenu { get; set; }

	// load persistent data and xml data
	void OnEnable()
	{
		// CommonOperations.Instance is set first because later steps call into CommonOperations.
		CommonOperations.Instance = this.gameObject.GetComponent<CommonOperations>();

		// set anti-hack static variables
		EpisodeManager.AntiHackActive = antiHackActive;
		EpisodeManager.AntiHackUrls = antiHackUrls;
		EpisodeManager.FglAntiHackMessage = fglAntiHackMessage;

		// instantiate Kongregate object and set it's values

        if (EpisodeManager.KongregateWrapperObject == null && isKongregate)
        {
		    // The null check keeps a single wrapper even when this scene is enabled again.
		    EpisodeManager.KongregateWrapperObject = (GameObject) Instantiate(kongregateWrapperPrefab);
		    EpisodeManager.KongregateWrapperObject.name = "KongregateWrapper";
        }

		// assign non static variables
		EpisodeManager.MouseClickClip = mouseClickClip;
		EpisodeManager.FadePrefab = fadePrefab;
		EpisodeManager.MusicPlayer = this.gameObject.GetComponent<AudioSource>();
		// Volume goes back to 1 on every enable.
		EpisodeManager.Volume = 1f;
		EpisodeManager.ConsiderationsBox = considerationsBox;
		EpisodeManager.SaveGameName = saveGameName;

		// music and sound settings are only true if the setup wasn't made
		if (!EpisodeManager.SetupReady)
		{
			// The music and sound defaults are applied only before the setup is done, so saved
			// options are not overwritten.
			EpisodeManager.MusicEnabled = true;
			EpisodeManager.SoundEnabled = true;
		}

		// setup options menu from saved game
		EpisodeManager.InitializeOptionsMenu(optionsMenu);

		OptionsMenu = optionsMenu;
		OptionsMenu.SetActive(false);

		CreditsMenu = creditsMenu;
		CreditsMenu.SetActive(false);
		
		// load xml strings file
		TextAsset inputStringsManagerXml = Resources.Load<TextAsset>("en_Strings");
		// The strings are loaded before the error message below is shown.
		StringsManager.XmlStrings = new XmlDocument();		
		StringsManager.XmlStrings.LoadXml(inputStringsManagerXml.text);

		// load the continue button
		string savedGame = string.Empty;
		try
		{
			savedGame = PlayerPrefs.GetString(EpisodeManager.SaveGameName);
		}
		catch (Exception ex)
		{
			// On failure savedGame stays empty, so Continue is disabled and the error is shown.
			EpisodeManager.LoadGameError = true;
			EpisodeManager.LoadGameErrorMessage = ex.Message;
		}

		if (string.IsNullOrEmpty (savedGame))
		{
			continueButton.interactable = false;
		}
		else
		{
			continueButton.interactable = true;
		}

		// error load saved game
		if (EpisodeManager.LoadGameError)
		{
			// This also shows an error flagged elsewhere, because the flag is not cleared here.
			CommonOperations.ShowConsiderationsBox(EpisodeManager.LoadGameErrorMessage);
		}
	}

	void Start ()
	{
		Cursor.SetCursor(Resources.Load<Texture2D>(ResourcesEnum.DefaultCursor.ToString()), Vector2.zero, CursorMode.Auto);
	}
}
