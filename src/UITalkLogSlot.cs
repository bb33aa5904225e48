/*
 * Draws one speech bubble of the talk log. UpdateUI sets the name, text and colour, puts the
 * bubble on the right for char codes 0 and 1 and on the left otherwise, and sizes the background
 * to the text. UpdateCollider then stretches the collider to screen width and adds the gap, so
 * GetHeight gives the row height used for stacking.
 */
using UnityEngine;
using Bratara;

public sealed class UITalkLogSlot : H5Object
{
    [SerializeField]
    private int kMIN_BG_WIDTH;

    [SerializeField]
    private int kDEFAULT_BG_HEIGHT;

    [SerializeField]
    private Color kDEFAULT_COLOR;

    [SerializeField]
    private Color kMONOLOGUE_COLOR;

    [SerializeField]
    private UISprite m_SpriteOfTalkBG;

    [SerializeField]
    private UILabel m_LabelOfName;

    [SerializeField]
    private UILabel m_LabelOfTalk;

    [SerializeField]
    private BoxCollider m_BoxCollider;

    /// <summary>
    /// Name label position seen on first use; its y is the base for lifting the name above a
    /// resized bubble.
    /// </summary>
    Vector3 m_vNamePosition;

    public override void DisposeObject()
    {
        //봉인 처리!
        m_SpriteOfTalkBG.SetDimensions(m_SpriteOfTalkBG.width, kDEFAULT_BG_HEIGHT);
        // Restores the default height before pooling; the width is left for the next UpdateUI to
        // set.
        SingletonGameObject<PoolManager>.Instance.Push<UITalkLogSlot>(CacheGameObject);
    }

    public void UpdateUI(int _charCode, string _talk)
    {
        if (m_vNamePosition == Vector3.zero)
        {
            m_vNamePosition = m_LabelOfName.cachedTransform.localPosition;
        }

        Vector3 BGPosition = m_SpriteOfTalkBG.cachedTransform.localPosition;
        Vector3 TalkPosition = m_LabelOfTalk.cachedTransform.localPosition;
        Vector3 NamePosition = m_LabelOfName.cachedTransform.localPosition;

        bool bReverse = false;
        //모놀로그, 표준어로 표시
        if (1 == _charCode || 0 == _charCode)
        {
            // True when the slot last drew on the other side, as happens on pooled reuse. For
            // example, a slot last used for code 5 (left) and now given code 1 mirrors its x
            // positions below.
            bReverse = (UIWidget.Pivot.BottomRight == m_SpriteOfTalkBG.pivot) ? false : true;

            m_SpriteOfTalkBG.pivot = UIWidget.Pivot.BottomRight;
            m_LabelOfTalk.pivot = UIWidget.Pivot.BottomRight;
            m_LabelOfName.pivot = UIWidget.Pivot.BottomRight;
        }
        //그 외 캐릭터
        else
        {
            bReverse = (UIWidget.Pivot.BottomLeft == m_SpriteOfTalkBG.pivot) ? false : true;

            m_SpriteOfTalkBG.pivot = UIWidget.Pivot.BottomLeft;
            m_LabelOfTalk.pivot = UIWidget.Pivot.BottomLeft;
            m_LabelOfName.pivot = UIWidget.Pivot.BottomLeft;
        }

        //이름 출력
        m_LabelOfName.text = SingletonGameObject<TextManager>.Instance.GetText(_charCode);
        // Code 0 hides the name, while code 1 keeps it on the right.
        m_LabelOfName.enabled = (0 == _charCode) ? false : true;

        //반전 시킴
        if (bReverse)
        {
            m_SpriteOfTalkBG.cachedTransform.localPosition = new Vector3(-BGPosition.x, BGPosition.y);
            m_LabelOfTalk.cachedTransform.localPosition = new Vector3(-TalkPosition.x, TalkPosition.y);
            m_LabelOfName.cachedTransform.localPosition = new Vector3(-NamePosition.x, NamePosition.y);
        }

        //텍스트 갱신
        m_LabelOfTalk.text = _talk;

        //독백 주인공만 회색
        m_LabelOfTalk.color = (0 == _charCode) ? kMONOLOGUE_COLOR : kDEFAULT_COLOR;

        //텍스트 사이즈에 따라서 박스 크기 결졍
        int nPlusWidth = (m_LabelOfTalk.width < kMIN_BG_WIDTH) ? kMIN_BG_WIDTH : m_LabelOfTalk.width;
        // If kMIN_BG_WIDTH is 200 and the label is 150 wide, the bubble is 240 wide. Its height is
        // at least kDEFAULT_BG_HEIGHT.
        m_SpriteOfTalkBG.SetDimensions(nPlusWidth + 40, Mathf.Max(kDEFAULT_BG_HEIGHT, m_LabelOfTalk.height + 25));

        // Lifts the name with the bubble's top as the bubble grows, keeping the possibly mirrored
        // x.
        m_LabelOfName.cachedTransform.localPosition = new Vector3(m_LabelOfName.cachedTransform.localPosition.x
        , m_vNamePosition.y + m_SpriteOfTalkBG.height - 40f);
    }

    public void UpdateCollider(float _addColliderHeight)
    {
        //콜라이더를 말한 가로 길이를 따라가게 함.
        NGUITools.UpdateWidgetCollider(m_BoxCollider, false);

        Vector3 size = m_BoxCollider.size;
        // Zeroes the centre x so the screen-wide box stays centred on the row.
        m_BoxCollider.center = new Vector3(0f, m_BoxCollider.center.y);
        m_BoxCollider.size = new Vector3((int)SingletonGameObject<GameManager>.Instance.GameScreenSize.x, size.y + _addColliderHeight);
    }

    public float GetHeight()
    {
        return m_BoxCollider.size.y;
    }
}
