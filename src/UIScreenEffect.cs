/*
 * Plays one timed full-screen effect at a time for the script system: a fade through a black
 * overlay, a flicker of a tinted overlay, or a shake of the main camera. UpdateUI sets the effect,
 * the duration and the starting state. Update advances the play time each frame; once it reaches
 * the duration, Update restores the camera, notifies ScriptManager and hides the layer. The
 * EndEffect notification takes the same finishing path early. An effect type of None marks that
 * nothing is running and makes Update return at once.
 */
using System;
using UnityEngine;
using Bratara;

public sealed class UIScreenEffect : H5Layer
{
    public enum kEFFECT
    {
        None,
        FadeIn,
        FadeOut,
        Flicker,
        Shaking,
    }

    public enum kNOTIFY
    {
        EndEffect,
    }

    [SerializeField]
    private UISprite        m_SpriteFadeBG;
    kEFFECT                 m_EffectType;
    /// <summary>
    /// Seconds elapsed since UpdateUI; dividing by m_fDuring gives the progress factor that reaches
    /// 1 at the end.
    /// </summary>
    float                   m_fPlayTime;
    float                   m_fDuring;
    UnityEngine.Camera      m_Camera;

    public override void DisposeObject()
    {
       
    }

    public override void Initialization()
    {
        base.Initialization();
        TopCheckable = false;
        m_SpriteFadeBG.enabled = false;
        Hide();
    }

    /// <summary>
    /// Also disables the overlay sprite, so a Shaking effect, which never enables it, starts
    /// without a leftover overlay.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        m_SpriteFadeBG.enabled = false;
    }

    public override void Notify(Enum _value)
    {
        kNOTIFY n = ExtensionManager.Parse<kNOTIFY>(_value);
        switch(n)
        {
            case kNOTIFY.EndEffect:
                if(m_EffectType == kEFFECT.None)
                    return;

                // Shaking restores the camera; the other effects only move their play time to the
                // end.
                if(m_EffectType == kEFFECT.Shaking)
                    DisableShaking();
                else
                    m_fPlayTime = m_fDuring;

                //종료 시 바로 다음 스크립트 활성화
                SingletonGameObject<ScriptManager>.Instance.Notify(ScriptManager.kNOTIFY.EndScreenEffect);
                m_EffectType = kEFFECT.None;
                Hide();
                break;
        }
    }
    
    private void Update()
    {
        if(m_EffectType == kEFFECT.None)
            return;
        
        m_fPlayTime += UnityEngine.Time.deltaTime;

        // With m_fDuring at 2, a frame at 1.5 seconds gives a factor of 0.75, so FadeIn alpha is
        // 0.25 and FadeOut alpha is 0.75.
        float factor = m_fPlayTime / m_fDuring;
        switch(m_EffectType)
        {
            case kEFFECT.FadeIn:
                m_SpriteFadeBG.color = new UnityEngine.Color(0f, 0f, 0f, 1f - factor);
                break;
            case kEFFECT.FadeOut:
                m_SpriteFadeBG.color = new UnityEngine.Color(0f, 0f, 0f, factor);
                break;
            case kEFFECT.Shaking:
                if(m_Camera == null)
                    return;

                // Each frame moves the camera to a fresh random offset of up to 5 units on each
                // axis; offsets do not add up across frames.
                float nX = UnityEngine.Random.Range(-5f, 5f);
                float nY = UnityEngine.Random.Range(-5f, 5f);
                m_Camera.transform.localPosition = new UnityEngine.Vector3(nX, nY);
                break;
            case kEFFECT.Flicker:
                // The overlay toggles every tenth of the duration and is hidden while factor*10
                // truncates to an even number. A factor of 0.15 shows it, and 0.25 hides it.
                bool bShowEffect = (int)(factor * 10f) % 2 == 0 ? false : true;
                m_SpriteFadeBG.enabled = bShowEffect;
                break;
        }
        
        if(factor >= 1f)
        {
            if(m_EffectType == kEFFECT.Shaking)
                DisableShaking();
                        //종료 시 바로 다음 스크립트 활성화
            SingletonGameObject<ScriptManager>.Instance.Notify(ScriptManager.kNOTIFY.EndScreenEffect);
            m_EffectType = kEFFECT.None;
            Hide();
        }
    }
    
    public void UpdateUI(int _screenEffect, float _during)
    {
        if(CacheGameObject.activeSelf)
            Hide();
        
        m_fPlayTime = 0f;
        m_fDuring = _during;
        
        m_EffectType = ExtensionManager.Parse<kEFFECT>(_screenEffect);
        switch(m_EffectType)
        {
            case kEFFECT.FadeIn:
                m_SpriteFadeBG.color = new UnityEngine.Color(0f, 0f, 0f, 1f);
                m_SpriteFadeBG.enabled = true;
                break;
            case kEFFECT.FadeOut:
                m_SpriteFadeBG.color = new UnityEngine.Color(0f, 0f, 0f, 0f);
                m_SpriteFadeBG.enabled = true;
                break;
            case kEFFECT.Flicker:
                m_SpriteFadeBG.color = new UnityEngine.Color(242f / 255f, 222f / 255f, 243f / 255f, 200f / 255f);
                m_SpriteFadeBG.enabled = true;
                break;
            case kEFFECT.Shaking:
                m_Camera = SingletonObject<Bratara.UtilManager>.Instance.FindObject<UnityEngine.Camera>(kTAG.MainCamera.ToString());
                // Shaking slightly shrinks the orthographic size, and DisableShaking sets it back
                // to 1.
                m_Camera.orthographicSize = 0.99f;
                break;
        }
        Show();
    }

    void DisableShaking()
    {
        if(m_Camera == null)
            return;
        
        m_Camera.orthographicSize = 1f;

        m_Camera.transform.localPosition = UnityEngine.Vector3.zero;
        m_Camera = null;
    }
}
