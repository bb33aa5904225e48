/*
 * Tutorial overlay that points at one screen position. After an optional delay it finds the object
 * under that point through the main camera, moves a cursor there and copies the object's box
 * collider onto its own, while a touch-blocking root keeps other input away. A tap runs the found
 * button's click handlers and tells the script manager the tutorial action is done. If the tap
 * misses, the search repeats with the stored position and delay.
 */
using Bratara;
using System.Collections;
using UnityEngine;

public sealed class UITutorialInput : H5Layer
{
    public enum kNOTIFY { EnableTouchIgnore, DisableTouchIgnore, DisableCursor }

    [SerializeField] private GameObject m_RootOfTouchIgnore = default;
    [SerializeField] private Transform m_TransOfCursor  = default;
    [SerializeField] private BoxCollider m_BoxCollider = default;

    private Camera m_Camera = default;

    private GameObject m_SelectedObject = default;

    private int m_nX = default;
    private int m_nY = default;
    private float m_fDelay = default;

    public override void DisposeObject()
    {
        
    }

    public override void Initialization()
    {
        base.Initialization();

        m_Camera = SingletonObject<UtilManager>.Instance.FindObject<Camera>(kTAG.MainCamera.ToString());
        Hide();
    }

    public override void Notify(System.Enum _value)
    {
        switch (_value.Parse<kNOTIFY>())
        {
            case kNOTIFY.EnableTouchIgnore: m_RootOfTouchIgnore.SetActive(true); break;
            case kNOTIFY.DisableTouchIgnore: m_RootOfTouchIgnore.SetActive(false); break;
            case kNOTIFY.DisableCursor: m_TransOfCursor.gameObject.SetActive(false); break;
        }
    }

    public void UpdateUI(int _x, int _y, float _delay)
    {
        // Stored so OnBtn can run the search again with the same arguments.
        m_nX = _x;
        m_nY = _y;
        m_fDelay = _delay;
        
        m_RootOfTouchIgnore.SetActive(false);

        Show();
        StartCoroutine(FindObject(_x, _y, _delay));
    }

    private IEnumerator FindObject(int _x, int _y, float _delay)
    {
        // Touches are blocked during the wait; a zero delay searches at once.
        if (_delay != 0f)
        {
            m_RootOfTouchIgnore.SetActive(true);
            yield return SingletonObject<YieldManager>.Instance.GetYield(_delay);
        }

        var targetPos = new Vector2(_x, _y);
        var objPos = SingletonObject<UtilManager>.Instance.UIPosToInputPos(targetPos);
        m_SelectedObject = SingletonObject<UtilManager>.Instance.GetTouchObject(m_Camera, objPos, string.Empty);
        if (m_SelectedObject == null)
        {
            // If nothing lies under the point, the blocker comes off and the cursor does not move.
            m_RootOfTouchIgnore.SetActive(false);
            yield break;
        }

        m_TransOfCursor.localPosition = new Vector3(_x, _y);
        m_TransOfCursor.gameObject.SetActive(true);

        var collider = m_SelectedObject.GetComponent<BoxCollider>();
        m_BoxCollider.size = collider.size;
        m_BoxCollider.center = collider.center;

        var rootPos = SingletonObject<UtilManager>.Instance.GetRootCoord(m_SelectedObject.transform);
        // Moves the copied collider so it lines up with the target: a target root at (100, 50) and
        // a point at (90, 40) shift the center by (10, 10).
        var pos = rootPos - new Vector2(_x, _y);
        m_BoxCollider.center += new Vector3(pos.x, pos.y);

        m_RootOfTouchIgnore.SetActive(true);
        yield break;
    }

    public void OnBtn()
    {
        // Taps are ignored while a fade layer is active.
        if (SingletonGameObject<GameManager>.Instance.IsActive<UIFade>()) return;

        var button = m_SelectedObject == null ? null : m_SelectedObject.GetComponent<UIButton>();
        // If the search found nothing, or the tap hits something that is not a button, or the
        // cursor itself, the search runs again.
        if (button == null || m_SelectedObject == m_TransOfCursor.gameObject)
        {
            UpdateUI(m_nX, m_nY, m_fDelay);
            return;
        }

        SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
        Notify(kNOTIFY.DisableCursor);
        SingletonGameObject<ScriptManager>.Instance.Notify(ScriptManager.kNOTIFY.EndTutorialAction);
        // Runs the target button's onClick delegates.
        EventDelegate.Execute(button.onClick);
    }
}
