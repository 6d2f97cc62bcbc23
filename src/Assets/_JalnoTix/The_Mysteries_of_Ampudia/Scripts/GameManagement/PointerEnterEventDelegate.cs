using UnityEngine;

/// <summary>
/// PointerEnterEventDelegate is a delegate function for a PointerEnterEvent custom event.
/// </summary>
public delegate void PointerEnterEventDelegate(GameObject button);
