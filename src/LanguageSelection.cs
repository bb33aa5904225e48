using UnityEngine;

/// <summary>
/// Language selection -- put this on a label with UIPopupList component to be able to select language.
/// </summary>

[RequireComponent(typeof(UIPopupList))]
[AddComponentMenu("NGUI/Interaction/Language Selection")]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	void Awake ()
	{
		mList = GetComponent<UIPopupList>();
		// The list is filled in Awake, before Start adds the handler, so setting the value here
		// does not write Localization.language.
		Refresh();
	}

	void Start ()
	{
		// UIPopupList.current is the list raising this change.
		EventDelegate.Add(mList.onChange, () => Localization.language = UIPopupList.current.value);
	}

	/// <summary>
	/// Fill the list contents.
	/// </summary>

	public void Refresh ()
	{
		if (mList != null && Localization.knownLanguages != null)
		{
			mList.Clear();

			for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i)
				mList.items.Add(Localization.knownLanguages[i]);

			mList.value = Localization.language;
		}
	}
}
