/*
 * Shows one status as its name, its current value and a fill gauge, and keeps that value so
 * GetChangedValue can later report how far it moved.
 */
using System.Text;
using Bratara;
using UnityEngine;

public sealed class UIStatusSlot : H5Object
{
    #region SerializeField

    [SerializeField] private UILabel  m_LabelOfStatus;
    [SerializeField] private UISprite m_SpriteOfGauge;
    [SerializeField] private float kANIMATION_TIME     = 1f;
    [SerializeField] private float kANIMATION_END_DELAY = 1.5f;

    #endregion

    #region Variable

    private int m_nStatusCode;
    private int m_nCurrentStatus;

    #endregion

    #region Callback

    public override void DisposeObject()
    {
        PoolManager.Instance.Push<UIStatusSlot>(CacheGameObject);
    }

    #endregion

    public void UpdateUI(int _statusCode)
    {
        m_nStatusCode    = _statusCode;
        m_nCurrentStatus = DataManager.Instance.GetStatusValue(m_nStatusCode, true);

        var sb = new StringBuilder();
        sb.Append(TextManager.Instance.GetText(m_nStatusCode));
        sb.Append("\n");
        sb.Append(m_nCurrentStatus);

        m_LabelOfStatus.text = sb.ToString();

        int   max   = DataManager.Instance.StatusData.Find(data => data.STATUS_CODE == m_nStatusCode).MAX_VALUE;
        // The cast comes before the division so integer division doesn't truncate the result; a
        // status of 30 with MAX_VALUE 100 fills the gauge to 0.3.
        float value = (float) m_nCurrentStatus / max;

        m_SpriteOfGauge.fillAmount = value;

        Show();
    }

    public int GetStatusCode()
    {
        return m_nStatusCode;
    }

    public int GetChangedValue()
    {
        // Subtracts the value captured with true in UpdateUI from the current value read with
        // false, so UpdateUI must run first; 40 now against 30 stored gives 10.
        return DataManager.Instance.GetStatusValue(m_nStatusCode, false) - m_nCurrentStatus;
    }
}
