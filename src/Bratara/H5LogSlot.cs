/*
 * One row of the log list. UpdateUI writes the message into a label with a color tag chosen by log
 * type. UpdateCollider sizes the box collider to the screen width and the label height plus extra.
 * GetHeight reads that collider, so UpdateCollider must run first.
 */
using System.Text;

using UnityEngine;

namespace Bratara
{
    public sealed class H5LogSlot : H5Object
    {
        [SerializeField] private UILabel m_LabelOfLog;
        [SerializeField] private BoxCollider m_BoxCollider;

        public override void DisposeObject()
        {
            PoolManager.Instance.Push<H5LogSlot>(CacheGameObject);
        }

        public void UpdateUI(LOG_DATA _log)
        {
            StringBuilder sb    = new StringBuilder();

            switch(_log.LOG_TYPE)
            {
                case LogType.Error:     sb.Append("[ff0000]");  break;
                case LogType.Warning:   sb.Append("[ffff00]");  break;
            }

            sb.Append(_log.LOG);
            // The closing tag is appended for every type, including those given no opening tag.
            sb.Append("[-]");

            m_LabelOfLog.text    = sb.ToString();
        }

        public void UpdateCollider(float _addColliderHeight)
        {
            NGUITools.UpdateWidgetCollider(m_BoxCollider, false);

            Vector3 size    = m_BoxCollider.size;
            m_BoxCollider.center    = new Vector3(0.0f, m_BoxCollider.center.y);
            m_BoxCollider.size      = new Vector3((int)GameManager.Instance.GameScreenSize.x, size.y + _addColliderHeight);
        }

        public float GetHeight()
        {
            return m_BoxCollider.size.y;
        }
    }
}
