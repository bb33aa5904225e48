// Stand-in for NGUI (the UI library), written from the game's callers: UIScrollView and
// UIDragScrollView. Nothing scrolls here, so resetting the position has nothing to move.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public void ResetPosition() { }
}

public class UIDragScrollView : MonoBehaviour { }
