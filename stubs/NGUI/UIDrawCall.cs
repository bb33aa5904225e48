// Stand-in for NGUI (the UI library), written from the game's callers: UIDrawCall, here only the
// render queue of a panel's batch (there is no renderer), kept by the panel.
using UnityEngine;

public class UIDrawCall : Object
{
	public int renderQueue { get; set; } = 3000;
}
