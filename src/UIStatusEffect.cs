/*
 * Displays one status change by filling either the gain panel or the loss panel and hiding the
 * other; UIStatusDirection positions it, and DisposeObject hands it back to the pool.
 */
using Bratara;
using UnityEngine;

public sealed class UIStatusEffect : H5Object
{
    #region SerializeField

    [SerializeField] private GameObject m_RootOfPlus;
    [SerializeField] private UILabel    m_LabelOfPlusStatus;
    [SerializeField] private UILabel    m_LabelOfPlusStatusValue;
    [SerializeField] private GameObject m_RootOfMinus;
    [SerializeField] private UILabel    m_LabelOfMinusStatus;
    [SerializeField] private UILabel    m_LabelOfMinusStatusValue;

    #endregion

    #region Callback

    public override void DisposeObject()
    {
        PoolManager.Instance.Push<UIStatusEffect>(CacheGameObject);
    }

    #endregion

    public void UpdateUI(int _statusCode, int _value)
    {
        // Zero takes the loss branch. Only gains get an explicit plus sign, since a negative int
        // already prints its minus: 5 shows "+5" and -3 shows "-3".
        if (_value > 0)
        {
            m_LabelOfPlusStatus.text      = TextManager.Instance.GetText(_statusCode);
            m_LabelOfPlusStatusValue.text = "+" + _value;

            m_RootOfPlus.SetActive(true);
            m_RootOfMinus.SetActive(false);
        }
        else
        {
            m_LabelOfMinusStatus.text      = TextManager.Instance.GetText(_statusCode);
            m_LabelOfMinusStatusValue.text = _value.ToString();

            m_RootOfPlus.SetActive(false);
            m_RootOfMinus.SetActive(true);
        }

        Show();
    }
}
