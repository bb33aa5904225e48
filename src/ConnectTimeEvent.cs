/*
 * Counts a remaining time down every frame and rewrites the label as hh:mm:ss about once a second.
 * Once the time drops below zero it sets the reward flag, which stops Update and lets OnBtnObtain
 * get past its check.
 */
using UnityEngine;


using Bratara;

public sealed class ConnectTimeEvent : H5Layer 
{
  [SerializeField]
  private UILabel m_LabelOfTime;

  private bool m_bRewardable;

  // Time
  private float m_fRemainTime;
  private float m_fTick;

  public override void DisposeObject()
  {
  }

  public override void Initialization()
  {
    base.Initialization();
  }

  private void Update()
  {
    if (m_bRewardable)
      return;

    m_fRemainTime  -= Time.deltaTime;
    m_fTick       += Time.deltaTime;
    if (m_fTick < 1.0f)
      return;
    // Subtracting one instead of zeroing keeps the overshoot, so a tick of 1.02 leaves 0.02 and
    // the once-a-second updates do not drift.
    m_fTick--;

    // For example, 3725 seconds gives 1 hour, 2 minutes and 5 seconds, shown as 01:02:05.
    int _hour   = (int)(m_fRemainTime / 3600);
    int _minute = (int)((m_fRemainTime % 3600) / 60);
    int _second = (int)(m_fRemainTime % 60);
    m_LabelOfTime.text = string.Format("{0}:{1}:{2}", _hour.ToString("00"), _minute.ToString("00"), _second.ToString("00"));

    if (m_fRemainTime < 0.0f)
      m_bRewardable = true;
  }

  private void UpdateRemainTime()
  {
  }

  public void OnBtnObtain()
  {
    if (m_bRewardable == false)
      return;
  }
}
