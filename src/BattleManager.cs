/*
 * Singleton that checks the left mouse button every frame and splits press, hold and release into
 * separate branches; only one branch runs per frame.
 */
using UnityEngine;
using DG.Tweening;

using HUTILITY;
using HINPUT;
using Bratara;

public sealed class BattleManager : SingletonObject<BattleManager>
{
    private Vector2 m_vPrevPosition = Vector2.zero;

    // Methods

    void Update()
    {
        if(Input.GetMouseButtonDown(0) == true)
        {

        }
        else if (Input.GetMouseButton(0) == true)
        {

        }
        else if(Input.GetMouseButtonUp(0))
        {

        }
    }
}
