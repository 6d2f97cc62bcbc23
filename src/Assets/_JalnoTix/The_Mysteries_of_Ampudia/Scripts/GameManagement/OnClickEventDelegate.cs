using UnityEngine;

/// <summary>
/// OnClickEventDelegate is a delegate function for an OnClickEventDelegate custom event.
/// </summary>
public delegate void OnClickEventDelegate(GameObject button);
