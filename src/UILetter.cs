/*
 * Shows a weekly letter screen. It derives a week index from the current day count, fills two text
 * labels, and takes condition cells from the pool: one row for the required clothes and one column
 * for the nonzero status requirements. It then lays both out. The two lists hold every cell the
 * screen owns until DisposeObject returns them to the pool. On Go, an unworn required piece brings
 * up a popup offering the wardrobe or play, and play fades the screen before the main event
 * starts.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using Bratara;

public sealed class UILetter : H5Layer
{
	[SerializeField] float kCONDITION_CELL_WIDTH;
	[SerializeField] float kCONDITION_CELL_HEIGHT;

	[SerializeField] Transform m_RootOfClothesCondition;
	[SerializeField] Transform m_RootOfStatusCondition;
	[SerializeField] UILabel m_LabelOfTalk;
	[SerializeField] UILabel m_LabelOfMessage;

	List<UILetterCondition> m_ListOfClothes = new List<UILetterCondition>();
	List<UILetterCondition> m_ListOfStatus = new List<UILetterCondition>();

	/// <summary>
	/// Pushes every owned cell back to the pool and empties both lists, so a reused layer starts
	/// with no stale cells.
	/// </summary>
	public override void DisposeObject()
	{
		var length = m_ListOfClothes.Count;
		for (var i = 0; i < length; ++i) {
			m_ListOfClothes[i].DisposeObject ();
		}
		m_ListOfClothes.Clear ();

		length = m_ListOfStatus.Count;
		for (var i = 0; i < length; ++i) {
			m_ListOfStatus[i].DisposeObject ();
		}
		m_ListOfStatus.Clear ();
	}

	public override void Initialization()
	{
		base.Initialization ();

		EscapeEvent = true;

		DATE_DATA date = SingletonObject<DataManager>.Instance.Date;
		// Integer division gives the week number; for example, DAYS 15 gives index 2, and every
		// day from 14 to 20 maps to the same index.
		var sundayIndex = date.DAYS / 7;

		UpdateTalk(sundayIndex);
		UpdateClothesCondition (sundayIndex);
		UpdateStatusCondition (sundayIndex);

		// Sorting must follow the Update calls, because the layout is computed from the list
		// counts they produce.
		SortClothesList ();
		SortStatusList ();
	}

	public override void OnEscapeEvent ()
	{
		SingletonGameObject<SoundManager>.Instance.PlayEffect (kSOUND_EFFECT.Touch);
		SingletonGameObject<GameManager>.Instance.Pop<UILetter> ();
	}

	void UpdateTalk(int _sundayIndex)
	{
		// Each text id is offset by the week index; index 2 reads ids 910039 and 910047.
		m_LabelOfTalk.text = SingletonGameObject<TextManager>.Instance.GetText (910037 + _sundayIndex);
		m_LabelOfMessage.text = SingletonGameObject<TextManager>.Instance.GetText (910045 + _sundayIndex);
	}

	void UpdateClothesCondition(int _sundayIndex)
	{
		UILetterCondition slot = null;
		CLOTHES_PTS_DATA data = SingletonObject<DataManager>.Instance.GetClothesPtsData (_sundayIndex);

		slot = SingletonGameObject<PoolManager>.Instance.Pop<UILetterCondition> (m_RootOfClothesCondition);
		slot.UpdateClothesUI (kSTYLE_TYPE.Top, data.TOP_INDEX);
		// Each of the three pieces gets its own pooled cell, whether or not it has an item code.
		AddClothesSlot (slot);

		slot = SingletonGameObject<PoolManager>.Instance.Pop<UILetterCondition> (m_RootOfClothesCondition);
		slot.UpdateClothesUI (kSTYLE_TYPE.Bottoms, data.BOTTOM_INDEX);
		AddClothesSlot (slot);

		slot = SingletonGameObject<PoolManager>.Instance.Pop<UILetterCondition> (m_RootOfClothesCondition);
		slot.UpdateClothesUI (kSTYLE_TYPE.Acc, data.ACCESSORY_INDEX);
		AddClothesSlot (slot);
	}

	void UpdateStatusCondition(int _sundayIndex)
	{
		var slotCount = 0;
		STATUS_PTS_DATA data = SingletonObject<DataManager>.Instance.GetStatusPtsData (_sundayIndex);

		for(var i=0; i<5; ++i) {
			var itemCode = 0;
			var itemValue = 0;

			switch(i) {
			case 0:
				itemCode = (int)kSTATUS.Intellect;
				itemValue = data.INTELLECT;
				break;
			case 1:
				itemCode = (int)kSTATUS.Charm;
				itemValue = data.CHARM;
				break;
			case 2:
				itemCode = (int)kSTATUS.Sociality;
				itemValue = data.SOCIALITY;
				break;
			case 3:
				itemCode = (int)kSTATUS.Sensitivity;
				itemValue = data.SENSITIVITY;
				break;
			case 4:
				itemCode = (int)kSTATUS.Mental;
				itemValue = data.MENTAL;
				break;
			}

			// A zero requirement gets no cell, so only the demanded stats appear.
			if (itemValue == 0)
				continue;

			var slot = SingletonGameObject<PoolManager>.Instance.Pop<UILetterCondition> (m_RootOfStatusCondition);
			slot.UpdateStatusUI (itemCode, itemValue);
			m_ListOfStatus.Add (slot);
			++slotCount;
		}

		// The column is padded with empty cells to at least two; if only CHARM is nonzero, one
		// filled cell and one blank cell are shown.
		for (var i = slotCount; i < 2; ++i) {
			var slot = SingletonGameObject<PoolManager>.Instance.Pop<UILetterCondition> (m_RootOfStatusCondition);
			slot.UpdateStatusUI (0, 0);
			m_ListOfStatus.Add (slot);
		}
	}

	void SortClothesList()
	{
		// Cells are placed left to right one cell width apart, starting from the position
		// UtilManager computes for this count.
		var startXPos = SingletonObject<UtilManager>.Instance.GetFirstObjectPositionX (kCONDITION_CELL_WIDTH, m_ListOfClothes.Count);
		var length = m_ListOfClothes.Count;
		for (var i = 0; i < length; ++i) {
			var xPos = startXPos + i * kCONDITION_CELL_WIDTH;
			m_ListOfClothes [i].CacheTransform.localPosition = new Vector3 (xPos, 0f);
		}
	}

	void SortStatusList()
	{
		var startYPos = SingletonObject<UtilManager>.Instance.GetFirstObjectPositionY (kCONDITION_CELL_HEIGHT, m_ListOfStatus.Count);
		var length = m_ListOfStatus.Count;
		for (var i = 0; i < length; ++i) {
			// Y decreases with the index, so the status cells stack downward.
			var yPos = startYPos - i * kCONDITION_CELL_HEIGHT;
			m_ListOfStatus [i].CacheTransform.localPosition = new Vector3 (0f, yPos);
		}
	}

	public void OnBtnGo()
	{
		SingletonGameObject<SoundManager>.Instance.PlayEffect (kSOUND_EFFECT.Touch);

		var length = m_ListOfClothes.Count;
		for (var i = 0; i < length; ++i) {
			// A cell passes when its piece is worn or its slot is empty.
			if (m_ListOfClothes [i].CheckCondition () == true)
				continue;

			UIPopup popup = SingletonGameObject<GameManager>.Instance.GetObject<UIPopup>();
			popup.UpdateUI (900066);
			popup.UpdateCancelBtn (true, GoWardrobe, 900061);
			popup.UpdateConfirmBtn (true, Play, 900060);
			popup.Show ();
			// The return stops the loop at the first failing piece, so only one popup opens; Play
			// runs only if every cell passes.
			return;
		}

		Play ();
	}

	void GoWardrobe()
	{
		SingletonGameObject<GameManager>.Instance.Pop<UILetter> ();
		SingletonGameObject<GameManager>.Instance.Notify<UILobby> (UILobby.kNOTIFY.HideUI);
		SingletonGameObject<GameManager>.Instance.Push<UIWardrobe> (Constants.kPREFAB_UI_WARDROBE);
	}

	void Play()
	{
		SingletonObject<SpriteManager>.Instance.BeginFade(
			(bool _fadeOut) =>
			{
				// The callback's action runs only on the fade-out call, while the screen is
				// covered.
				if(_fadeOut == false)
					return;

				SingletonGameObject<GameManager>.Instance.Hide<UILobby>();	// hide lobby
				OnEscapeEvent();

				DATE_DATA date = SingletonObject<DataManager>.Instance.Date;
				MAIN_DIRECTION_SEQ_DATA data = SingletonObject<DataManager>.Instance.GetMainDirectionData();
				if(data != null) {
					SingletonGameObject<ScriptManager>.Instance.PlayMainEvent(data);
				}
				else {
					Debug.Log("[ UILetter::OnBtnGo ] main event is null... " + JsonUtility.ToJson(date));
				}
			},
			UIFade.kNOTIFY.FadeOutIn,
			1f
		);
	}

	void AddClothesSlot(UILetterCondition _slot)
	{
		// A cell left inactive after UpdateClothesUI goes straight back to the pool and takes no
		// part in layout or the Go check.
		if (_slot.CacheGameObject.activeSelf == true) {
			m_ListOfClothes.Add (_slot);
		} else {
			_slot.DisposeObject();
		}
	}
}
