/*
 * Hide switches off the GameObject this component is attached to.
 */
using UnityEngine;

public class HideObject : MonoBehaviour
{
	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
