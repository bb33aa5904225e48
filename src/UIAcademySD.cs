/*
 * Shows the panel for the current weekday. Initialization hides all five weekday roots, then turns
 * on the one matching the day-of-week string in DataManager's date data. A Destroy notification
 * pops this layer from GameManager, and the class defines no OnEscapeEvent of its own.
 */
using System;
using UnityEngine;

using Bratara;

public sealed class UIAcademySD : H5Layer 
{
  [SerializeField]
  private GameObject m_RootOfMonday;
  [SerializeField]
  private GameObject m_RootOfTuesday;
  [SerializeField]
  private GameObject m_RootOfWendsday;
  [SerializeField]
  private GameObject m_RootOfThursday;
  [SerializeField]
  private GameObject m_RootOfFriday;

  // Notify
  public enum kNOTIFY 
  { 
    Destroy,
  }

  public override void DisposeObject()
  {
  }

  public override void Initialization()
  {
    base.Initialization();

    EscapeEvent = false;
    // Hiding every root first means only the matched day stays visible, even when the layer is
    // initialized again.
    m_RootOfMonday.SetActive(false);
    m_RootOfTuesday.SetActive(false);
    m_RootOfWendsday.SetActive(false);
    m_RootOfThursday.SetActive(false);
    m_RootOfFriday.SetActive(false);

    DATE_DATA _data = SingletonObject<DataManager>.Instance.Date;
    // The string is parsed to kDAY_OF_THE_WEEK. Any value outside the five listed cases leaves
    // every panel hidden.
    switch (_data.DAY_OF_THE_WEEK.Parse<kDAY_OF_THE_WEEK>())
    {
      case kDAY_OF_THE_WEEK.Monday:     m_RootOfMonday.SetActive(true); break;
      case kDAY_OF_THE_WEEK.Tuesday:    m_RootOfTuesday.SetActive(true); break;
      case kDAY_OF_THE_WEEK.Wendsday:   m_RootOfWendsday.SetActive(true); break;
      case kDAY_OF_THE_WEEK.Thursday:   m_RootOfThursday.SetActive(true); break;
      case kDAY_OF_THE_WEEK.Friday:     m_RootOfFriday.SetActive(true); break;
    }
  }

  public override void Notify(Enum _value)
  {
    switch (ExtensionManager.Parse<kNOTIFY>(_value))
    {
      case kNOTIFY.Destroy:
      {
        // Destroy is the only case handled, and it removes the layer through GameManager.Pop.
        SingletonGameObject<GameManager>.Instance.Pop<UIAcademySD>();
      }
      break;
    }
  }
}
