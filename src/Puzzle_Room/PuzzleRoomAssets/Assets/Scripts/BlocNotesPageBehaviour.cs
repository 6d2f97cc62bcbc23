/*
 * Shows one notepad page when its button is clicked. It finds the page element named after
 * PageName in the manager's XML and writes the text of each note number the page has collected, in
 * the order they were added, next to the page portrait. A page with no XML entry shows a default
 * sprite and an empty-info string instead.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Text.RegularExpressions;

public class BlocNotesPageBehaviour : MonoBehaviour 
{
	// id
	public StringsEnum PageName { get; set; }
	/// <summary>
	/// Note numbers in arrival order; each must match the noteNumber attribute of a note element
	/// under this page.
	/// </summary>
	public List<int> NoteLevelList { get; set; }

	Image portraitImage;
	Text pageText;
	XmlNode pageNode;

	public void OnClick()
	{
		portraitImage = EpisodeManager.BlocNotes.GetComponent<BlocNotesManager> ().portraitImage;
		pageText = EpisodeManager.BlocNotes.GetComponent<BlocNotesManager> ().pageText;

		// Formatting the enum yields its member name, so the page element's name attribute must
		// equal that name.
		string xPathQuery = string.Format("page[@name='{0}']", PageName);
		pageNode = BlocNotesManager.XmlNotes.DocumentElement.SelectSingleNode(xPathQuery);

		// select effect
		transform.Find ("Text").GetComponent<Text>().color = Color.black;
		BlocNotesManager.Selected = this.gameObject;

		// fill in notepad scroll
		if (pageNode != null)
		{
			InsertNotes ();
		}
		else
		{
			portraitImage.sprite = Resources.Load<Sprite>(ResourcesEnum.BlocNotes.ToString());
			CommonOperations.InsertFormattedText(pageText, StringsManager.GetStringValue(StringsEnum.blocNotesEmptyInfo));
		}
	}

	void InsertNotes()
	{
		portraitImage.sprite = Resources.Load<Sprite>(pageNode.Attributes["portrait"].InnerText.Trim());
		StringBuilder builder = new StringBuilder ();
		builder.Append("\n\n");
	
		// search e fill page
		for (int i = 0; i < NoteLevelList.Count; i++)
		{
			string xPathQuery = string.Format("note[@noteNumber='{0}']", NoteLevelList[i]);
			// After trimming, the multiline pattern strips spaces, but not tabs, at the start of
			// every line, so "  a\n   b" becomes "a\nb". A number with no matching note element
			// makes SelectSingleNode return null, and this line throws.
			string cleanedString = Regex.Replace(pageNode.SelectSingleNode(xPathQuery).InnerText.Trim(), @"(^[ ]*)", string.Empty, RegexOptions.Multiline);
			builder.Append (cleanedString);
			builder.AppendLine ();
			builder.AppendLine ();
			builder.Append (StringsManager.GetStringValue(StringsEnum.blocNotesSpaces));
			builder.AppendLine ();
			builder.AppendLine ();
		}

		pageText.text = builder.ToString ();

		// vertical scrollbar of text
		Scrollbar vScrollbar = EpisodeManager.BlocNotes.transform.Find("Background/PageContainer/PageText/Scrollbar").gameObject.GetComponent<Scrollbar>();
		vScrollbar.value = 0.5f;
	}
}
