/*
 * Full-screen fade that counts down a duration each frame and sets the background sprite's alpha
 * from the fraction of time remaining. SetCallback supplies the duration and the completion
 * callback and restarts the countdown; Notify then picks the mode, and Update advances it. On
 * completion the layer deactivates and pops itself before calling the callback. Midway through
 * FadeOutIn it does not pop: the callback runs with true while the screen is covered, and the
 * fade-in follows.
 */
using System;
using Bratara;
using UnityEngine;

public sealed class UIFade : H5Layer
{
    public enum kNOTIFY { FadeOutIn, FadeOut, FadeIn, Black }
    public enum kTYPE { None, FadeOutIn, FadeOut, FadeIn, Black }

    [SerializeField] private UISprite m_SpriteBG = default;

    private float m_fRemainTime = default;
    private float m_fDuring = default;

    private bool m_bFadeOut = default;

    private Action<bool> m_Callback = default;

    private kTYPE m_Type = default;

    public override void DisposeObject() { }

    public override void Initialization()
    {
        base.Initialization();

        EscapeEvent = true;
        m_SpriteBG.alpha = 0f;
        m_bFadeOut = true;
    }

    public override void Notify(Enum _value)
    {
        switch (_value.Parse<kNOTIFY>())
        {
            case kNOTIFY.FadeOutIn: m_Type = kTYPE.FadeOutIn; break;
            case kNOTIFY.FadeOut: m_SpriteBG.alpha = 0f; m_Type = kTYPE.FadeOut; break;
            case kNOTIFY.FadeIn: m_SpriteBG.alpha = 1f; m_Type = kTYPE.FadeIn; break;
            case kNOTIFY.Black: m_SpriteBG.color = Color.black; m_Type = kTYPE.Black; break;
        }
    }

    private void Update()
    {
        if (m_Type == kTYPE.None) return;

        m_fRemainTime -= Time.deltaTime;
        // Fraction of time left, falling from 1 to 0: with a 1.5 second duration, after 0.75
        // seconds it is 0.5.
        var percentage = m_fRemainTime / m_fDuring;

        switch (m_Type)
        {
            case kTYPE.FadeOutIn: UpdateFadeOutIn(percentage); break;
            case kTYPE.FadeOut: UpdateFadeOut(percentage); break;
            case kTYPE.FadeIn: UpdateFadeIn(percentage); break;
            case kTYPE.Black: UpdateBlack(percentage); break;
        }
    }

    private void UpdateFadeOutIn(float _per)
    {
        if (m_bFadeOut)
        {
            m_SpriteBG.alpha = 1f - _per;

            if (m_fRemainTime > 0f) return;
            
            m_bFadeOut = false;
            // Restarts the countdown so the fade-in half also takes a full duration.
            m_fRemainTime = m_fDuring;

            ExecuteCallback(true, false);
        }
        else
        {
            m_SpriteBG.alpha = _per;

            if (m_fRemainTime > 0f) return;

            m_fRemainTime = m_fDuring;
            m_Type = kTYPE.None;

            ExecuteCallback(false, true);
        }
    }

    private void UpdateFadeOut(float _per)
    {
        // Alpha rises from 0 to 1 as the fraction falls, covering the screen.
        m_SpriteBG.alpha = 1f - _per;

        if (m_fRemainTime > 0f) return;

        m_Type = kTYPE.None;
        ExecuteCallback(true, true);
    }

    private void UpdateFadeIn(float _per)
    {
        // The reverse of fade-out: alpha falls from 1 to 0 and uncovers the screen.
        m_SpriteBG.alpha = _per;

        if (m_fRemainTime > 0f) return;

        m_Type = kTYPE.None;
        ExecuteCallback(false, true);
    }

    private void UpdateBlack(float _per)
    {
        // Only waits out the duration; the alpha stays as it was set.
        if (m_fRemainTime > 0f) return;

        m_Type = kTYPE.None;
        ExecuteCallback(false, true);
    }

    public void SetCallback(Action<bool> _fadeOutCallback, float _during = 1.5f)
    {
        m_Callback = _fadeOutCallback;
        m_fDuring = _during;
        m_fRemainTime = m_fDuring;
    }

    private void ExecuteCallback(bool _fadeOut, bool _popUI)
    {
        if (_popUI)
        {
            CacheGameObject.SetActive(false);
            SingletonGameObject<GameManager>.Instance.Pop<UIFade>();
        }

        if (m_Callback == null) return;
        m_Callback(_fadeOut);
    }
}
