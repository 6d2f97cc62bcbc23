/*
 * Attaches an XML node to a button object through one settable property.
 */
using System.Xml;
using UnityEngine;

public class RoomButtonBehaviour : MonoBehaviour
{
	public XmlNode ButtonNode { get; set; }
}
