/*
 * A background layer that stays hidden after Initialization and ignores escape and notify events.
 * On UpdateUI it loads a PNG by name from the BG bundle and shows it.
 */
using System;
using UnityEngine;
using Bratara;

public sealed class UIBackground : H5Layer
{
    [SerializeField]
    private UITexture m_Texture;

    public override void DisposeObject()
    {
    }

    public override void Initialization()
    {
        base.Initialization();
        EscapeEvent = false;
        Hide();
    }

    public override void OnEscapeEvent()
    {
    }

    public override void Notify(Enum _value)
    {
    }
    
    public void UpdateUI(string _bgName)
    {
        Texture texture = SingletonGameObject<ResourceManager>.Instance.LoadBundleResource<Texture>(kBUNDLE.BG, "Textures/BG/" + _bgName + ".png");
        if(texture != null)
        {
            m_Texture.mainTexture = null;
            m_Texture.mainTexture = texture;
        }
        else{
            // A missing texture triggers an assert, but the layer is still shown with whatever
            // texture it already had.
            H5Debug.Assert(false);
        }
        Show();
    }
}
