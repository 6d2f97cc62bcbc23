/*
 * Keeps one persistent object that asks the hosting web page to load the Kongregate API. It stores
 * the user info the API sends back, and it forwards statistics only after that callback has
 * arrived.
 */
using UnityEngine;

public class KongregateWrapper : MonoBehaviour {
	public bool IsKongregate { get; set; }
	public int UserId { get; set; }
	public string Username { get; set; }
	public string GameAuthToken { get; set; }

	void Awake() {
		DontDestroyOnLoad(this.transform.gameObject);
	}

	void Start () {
		IsKongregate = false;
		UserId = 0;
		Username = "Guest";
		GameAuthToken = string.Empty;

		Initialize();
	}

	public void Initialize() {
		// Runs only if the page defines kongregateUnitySupport, passing this object's name and the
		// callback method's name for the API to call back.
		Application.ExternalEval("if(typeof(kongregateUnitySupport) != 'undefined'){ " + "kongregateUnitySupport.initAPI('KongregateWrapper', 'OnKongregateAPILoaded');" + "};");
	}

	public void OnKongregateAPILoaded(string userInfoString) {
		IsKongregate = true;
		// Expects "id|name|token". With fewer than three fields or a non-numeric id, this method
		// throws.
		string[] parameters = userInfoString.Split(new string[] { "|" }, System.StringSplitOptions.None);
		UserId = int.Parse(parameters[0]);
		Username = parameters[1];
		GameAuthToken = parameters[2];
	}

	public void SendStatistic(string name, int value) {
		if (IsKongregate) {
			Application.ExternalCall("kongregate.stats.submit", new object[] { name, value });
		}
	}
}
