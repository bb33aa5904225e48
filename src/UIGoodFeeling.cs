/*
 * Plays a reaction to a change in a character's feeling. It shows a face sprite with a bad-feeling
 * animation for a negative change, or with a good-feeling animation and a burst of heart particles
 * otherwise. The layer pops itself when the particles stop or, without particles, after kDURING
 * seconds. The callback given to UpdateUI runs once, on disposal.
 */
using Bratara;
using UnityEngine;

public sealed class UIGoodFeeling : H5Layer
{
    public enum kANIMATION { BadFeeling, GoodFeeling }

    [SerializeField] private float kFACE_SCALE = 0.4f;
    [SerializeField] private float kDURING = 2.3f;
    
    [SerializeField] private UISprite m_SpriteOfFace = default;
    [SerializeField] private ParticleSystem m_Particle = default;
    [SerializeField] private Animation m_Animation = default;

    private System.Action m_Callback = default;

    private float m_fTime = default;
    private bool m_bUseParticle = default;

    public override void DisposeObject()
    {
        if (m_Callback == null) return;
        
        m_Callback();
        m_Callback = null;
    }

    public override void Initialization()
    {
        base.Initialization();

        EscapeEvent = true;
        TopCheckable = true;
    }

    public override void OnEscapeEvent()
    {
        SingletonGameObject<GameManager>.Instance.Pop<UIGoodFeeling>();
    }

    private void Update()
    {
        if (m_bUseParticle && m_Particle.isPlaying) return;

        if (m_bUseParticle == false)
        {
            m_fTime += Time.deltaTime;
            if (m_fTime < kDURING) return;
        }

        SingletonGameObject<GameManager>.Instance.Pop<UIGoodFeeling>();
    }

    public void UpdateUI(int _charCode, int _addValue, System.Action _callback)
    {
        m_Callback = _callback;

        SingletonObject<SpriteManager>.Instance.SetMiniGameFace(m_SpriteOfFace, _charCode, true);
        m_SpriteOfFace.cachedTransform.localScale = new Vector3(kFACE_SCALE, kFACE_SCALE);

        if (_addValue < 0)
        {
            m_bUseParticle = false;
            m_Particle.gameObject.SetActive(false);
            m_Animation.Play(kANIMATION.BadFeeling.ToString());
        }
        else
        {
            m_SpriteOfFace.color = Color.white;
            m_bUseParticle = true;
            m_Particle.gameObject.SetActive(true);

            var heartsPerSecond = 0f;
            // Zero counts as a good change. Gains under 10 emit 2.5 hearts per second and gains of
            // 10 or more emit 8, so a gain of 12 gives 8.
            if (_addValue < 10) heartsPerSecond = 2.5f;
            else heartsPerSecond = 8f;

            var emission = m_Particle.emission;
            var rateOverTime = emission.rateOverTime;
            rateOverTime.constantMin = rateOverTime.constantMax = heartsPerSecond;
            // MinMaxCurve is a struct, so the edited copy has to be assigned back before the new
            // rate reaches the emission module.
            emission.rateOverTime = rateOverTime;
            
            m_Particle.Play();
            m_Animation.Play(kANIMATION.GoodFeeling.ToString());
        }
    }
}
