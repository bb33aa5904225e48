/*
 * Battle screen layer that turns on escape handling when initialized; its dispose, escape and
 * notify handlers do no further work.
 */
using UnityEngine;
using Bratara;

public sealed class UIBattle : H5Layer
{
    public enum kNOTIFY
    {
        
    }

    public override void DisposeObject()
    {

    }

    public override void Initialization()
    {
        // Base setup runs before escape handling is turned on.
        base.Initialization();

        EscapeEvent = true;
    }

    public override void OnEscapeEvent()
    {

    }

    public override void Notify(System.Enum _value)
    {
        // The value is converted to kNOTIFY, which declares no members.
        var value = _value.Parse<kNOTIFY>();
    }
}
