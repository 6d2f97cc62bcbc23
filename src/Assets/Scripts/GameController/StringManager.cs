using UnityEngine;
using System.Xml;
using System.Text.RegularExpressions;

public static class StringsManager {		
	public static XmlDocument XmlStrings { get; set; }

	public static string GetStringValue(string stringName) {
		string returnString = string.Empty;
		
		// stringName is inserted into the XPath as is, so it must not contain a single quote.
		string strXpath = string.Format("string[@name='{0}']", stringName);

		XmlNode node = XmlStrings.DocumentElement.SelectSingleNode(strXpath);
		if (node != null)
		{
			// Multiline makes ^ match at every line start, which strips the leading spaces left by
			// XML indentation. For example, "a\n   b" becomes "a\nb". Tabs are kept.
			returnString = Regex.Replace(node.InnerText.Trim(), "(^[ ]*)", string.Empty, RegexOptions.Multiline);
		}		
		return returnString;
	}
	
	//sobrecarga para pasarle un enum, y que ahora coja el valor como un string.
	public static string GetStringValue(StringsEnum stringName) {
		return GetStringValue(stringName.ToString());
	}
}
