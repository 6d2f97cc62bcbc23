/*
 * Loads thoughts from an XML asset and hands out random ones whose event conditions hold. A
 * thought's activeif events must be set and its disabledif events unset. Both are stored in one
 * array, with positive ids for required events and negated ids for forbidden ones. GetThought
 * moves a chosen thought from ThoughtsList into a queue, and once the queue exceeds the buffer
 * attribute the oldest thought returns to the list, so recent thoughts are held back. Initialize
 * must run before GetThought.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Text.RegularExpressions;

public static class ToughtsManager {
	public class ThoughtElement {
		public ThoughtElement(string thoughtString, int[] activators = null) {			
			this.ThoughtString = thoughtString;
			this.Activators = activators;
		}
		public string ThoughtString { get; private set; }
		public int[] Activators { get; set; }
		
		/// <summary>
		/// True when Activators is null. Positive values must be set in
		/// EventManager.EventStatusList, and other values must be unset at their negated index.
		/// </summary>
		public bool isActivable() {
			bool retVal = true;
			if (this.Activators != null) {
				foreach(int currentActivator in this.Activators) {					
					if (currentActivator > 0) {
						retVal = retVal && EventManager.EventStatusList[currentActivator];
					}
					else {
						retVal = retVal && !EventManager.EventStatusList[-currentActivator];
					}
				}
			}
			return retVal;
		}		
	}
	
	public static List<ThoughtElement> ThoughtsList { get; set; }
	public static Queue<ThoughtElement> ThoughtsQueue { get; set;}
	
	public static XmlDocument XmlThoughts { get; set; }
	public static int ThoughtsBuffer { get; set; }
	
	public static void Initialize(TextAsset xmlFile) {
		XmlThoughts = new XmlDocument();
		XmlThoughts.LoadXml(xmlFile.text);
		ThoughtsQueue = new Queue<ThoughtElement>();
		// Capacity is set to the child count, and the loop below uses Capacity as that count.
		ThoughtsList = new List<ThoughtElement>(XmlThoughts.DocumentElement.ChildNodes.Count);
		// The root's buffer attribute must exist and hold an integer, or this line throws.
		ThoughtsBuffer = int.Parse(XmlThoughts.DocumentElement.Attributes["buffer"].InnerText.Trim());
		
 		for (var thought = 0; thought < ThoughtsList.Capacity; thought++) {
			// Strips leading spaces from every line of the text.
			string thoughtContent = Regex.Replace(XmlThoughts.DocumentElement.ChildNodes[thought].SelectSingleNode("text").InnerText.Trim(), "(^[ ]*)", string.Empty, RegexOptions.Multiline);			
			ThoughtsList.Add(new ThoughtElement(thoughtContent, null));
			
			//Parse <activeif>
			XmlNode activeIfNode = XmlThoughts.DocumentElement.ChildNodes[thought].SelectSingleNode("activeif");
			//Parse <disabledif>
			XmlNode disabledIfNode = XmlThoughts.DocumentElement.ChildNodes[thought].SelectSingleNode("disabledif");
			
			List<Events> activators = new List<Events>();
			List<Events> inactivators = new List<Events>();
			
			if (activeIfNode != null) {
				string[] list = activeIfNode.InnerText.Trim().Split(new string[] {","}, System.StringSplitOptions.RemoveEmptyEntries);
				foreach (string current in list) {					
					// Names must match Events members exactly, or Enum.Parse throws.
					activators.Add((Events)System.Enum.Parse(typeof(Events), current));
				}
			}
			
			if (disabledIfNode != null) {
				string[] list = disabledIfNode.InnerText.Trim().Split(new string[] {","}, System.StringSplitOptions.RemoveEmptyEntries);
				foreach (string current in list) {
					inactivators.Add((Events)System.Enum.Parse(typeof(Events), current));
				}
			}
			
			// Activators stays null when both lists are empty, and isActivable then returns true.
			if (activators.Count+inactivators.Count > 0) {
				ThoughtsList[thought].Activators = new int[activators.Count+inactivators.Count];				
			}
			
			
			
			for (int loop=0; loop<activators.Count; loop++){
				ThoughtsList[thought].Activators[loop] = (int)activators[loop];
			}
			
			for (int loop=activators.Count; loop<(activators.Count+inactivators.Count); loop++){
				// Forbidden events follow the required ones, negated. For example, activeif A,B
				// and disabledif C give [A, B, -C].
				ThoughtsList[thought].Activators[loop] = -(int)inactivators[loop-activators.Count];
			}
			

			
		}		
	}
	
	//Este metodo básicamente no hace más que buscar entre los threads no mostrados y devolver
	//uno dependiendo de la lógica hasta el momento en la que es invocada.
	public static string GetThought() {		
		// Checking first guarantees that the retry loop below ends, because it draws random
		// indices until one is activable.
		if (ThoughtsList.Exists(thought => thought.isActivable())) {
			ThoughtElement elem = null;
			int randomNumber;			
			
			do {
				randomNumber = Random.Range(0, ThoughtsList.Count);
				elem = ThoughtsList[randomNumber];
			} while (!ThoughtsList[randomNumber].isActivable());
			
			ThoughtsList.Remove(elem);		
			ThoughtsQueue.Enqueue(elem);	
			// With a buffer of 3, the fourth pick returns the first pick to the list, so each
			// thought stays out for the next 3 picks.
			if (ThoughtsQueue.Count > ThoughtsBuffer) {
				ThoughtsList.Add(ThoughtsQueue.Dequeue());
			}					
			return elem.ThoughtString;
		} else {
			// Empty string when no thought is currently activable.
			return string.Empty;
		}
	}
}
