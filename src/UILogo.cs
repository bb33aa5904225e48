/*
 * Logo layer: DisposeLogo pops it through GameManager, and DisposeObject finds the tagged
 * Initialization object and calls its ReadyToStart.
 */
using Bratara;

public sealed class UILogo : H5Layer
{
	public override void DisposeObject()
	{
		Initialization initialization = SingletonObject<UtilManager>.Instance.FindObject<Initialization>(kTAG.Initialization.ToString());
		initialization.ReadyToStart();
	}

	public void DisposeLogo()
	{
		SingletonGameObject<GameManager>.Instance.Pop<UILogo>();
	}
}
