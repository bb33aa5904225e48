using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Allows you to easily activate or de-activate an object when the button gets clicked.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
	public GameObject target;
	public bool state = true;

	/// <summary>
	/// Each click sets target to state. A null target is ignored.
	/// </summary>
	void OnClick () { if (target != null) NGUITools.SetActive(target, state); }
}
