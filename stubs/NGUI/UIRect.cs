// Stand-in for NGUI (the UI library), written from the game's callers: UIRect, the base of widgets
// and panels, with its cached object and transform and its alpha.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public GameObject cachedGameObject => gameObject;
	public Transform cachedTransform => transform;

	public abstract float alpha { get; set; }
}
