/*
 * Destroys the GameObject holding this component when DestroyInstance is called.
 */
using UnityEngine;

public class DestroyGameObjectBehaviour : MonoBehaviour {
	public void DestroyInstance() {
		Destroy(gameObject);
	}
}
