using UnityEngine;

/// <summary>
/// Script used in the tutorial. Sets the chosen target object active.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
	public GameObject target;

	/// <summary>
	/// False hides the target instead of showing it.
	/// </summary>
	public bool state = true;

	void OnClick ()
	{
		// A click with no target does nothing.
		if (target != null) NGUITools.SetActive(target, state);
	}
}
