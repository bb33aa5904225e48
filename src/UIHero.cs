/*
 * Hero UI element that returns its own game object to the shared pool when disposed.
 */
using UnityEngine;
using DG.Tweening;

using Spine;
using Spine.Unity;
using Bratara;

public sealed class UIHero : H5Object
{
    // Methods

    public override void DisposeObject()
    {
        SingletonGameObject<PoolManager>.Instance.Push<UIHero>(CacheGameObject);
    }

    public void UpdateUI()
    {

    }
}
