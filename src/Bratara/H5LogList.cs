/*
 * Shows recently captured log messages in a scroll view and can mail them. AddLog and ClearLog
 * work on a static list shared by every instance, so logs gathered before the layer opens still
 * appear. Initialization builds the view through UpdateUI, which pops one pooled H5LogSlot per
 * entry, and SortList then waits a frame and stacks the slots by their collider heights. Clearing
 * returns the slots to the pool before rebuilding the now empty view.
 */
using System.Collections.Generic;
using System.Text;

using UnityEngine;

namespace Bratara
{
    public sealed class H5LogList : H5Layer
    {
        [SerializeField] private UIScrollView m_ScrollView;

        [SerializeField] private string kMAIL_ADDRESS = "devlog@studio.example";
        [SerializeField] private float kINTERVAL_HEIGHT = 20.0f;
        [SerializeField] private static int kARCHIVE_COUNT = 30;

        private List<H5LogSlot> m_List = new List<H5LogSlot>();
        private static List<LOG_DATA> m_ListOfLog = new List<LOG_DATA>();

        public override void DisposeObject()
        {
            int nLength = m_List.Count;
            for(int i=0; i<nLength; i++)
                m_List[i].DisposeObject();

            m_List.Clear();
        }

        public override void Initialization()
        {
            base.Initialization();

            EscapeEvent = true;

            UpdateUI();
        }

        public override void OnEscapeEvent()
        {
            GameManager.Instance.Pop<H5LogList>();
        }

        private void UpdateUI()
        {
            int nLength = m_ListOfLog.Count ;
            // Walks backwards so the newest log becomes the first slot, which SortList places
            // lowest.
            for(int i=nLength-1; i>=0; --i)
            {
                LOG_DATA data   = m_ListOfLog[i];

                H5LogSlot slot  = PoolManager.Instance.Pop<H5LogSlot>(m_ScrollView.transform);
                slot.UpdateUI(data);
                m_List.Add(slot);
            }

            StartCoroutine(SortList());
        }

        private IEnumerator<WaitForEndOfFrame> SortList()
        {
            // Waits one frame before reading any slot height.
            yield return null;

            float fixedY = 0.0f;
            int nLength = m_List.Count;
            for(int i=0; i<nLength; i++)
            {
                H5LogSlot slot  = m_List[i];
                // Each slot sits at -400 plus the heights of all earlier slots: with heights 40
                // and 60, three slots land at -400, -360 and -300.
                slot.CacheTransform.localPosition = new Vector3(0.0f, -400.0f + fixedY);
                slot.Show();

                slot.UpdateCollider(kINTERVAL_HEIGHT);

                fixedY  += slot.GetHeight();
            }

            m_ScrollView.ResetPosition();
        }

        public void OnBtnClear()
        {
            // The shared list is emptied first, DisposeObject then pushes the current slots back
            // to the pool, so UpdateUI rebuilds with nothing.
            ClearLog();
            DisposeObject();
            UpdateUI();
        }

        public void OnBtnSendMail()
        {
            if(m_ListOfLog.Count == 0)
                return;

            StringBuilder sb    = new StringBuilder();

            // The body lists every log oldest first, each followed by its stack trace and a dashed
            // divider.
            int nLength = m_ListOfLog.Count;
            for(int i=0; i<nLength; i++)
            {
                LOG_DATA data   = m_ListOfLog[i];
                sb.Append(data.LOG);
                sb.Append("\n");
                sb.Append(data.STACK_TRACE);
                sb.Append("\n-----------------------------------------------------------------------------------");
                sb.Append("\n\n");
            }

            string uuid = FirebaseManager.Instance.GetUUID();

            UtilManager.Instance.SendToMail(kMAIL_ADDRESS, "[ Development LOG ] " + Application.installerName, sb.ToString(), uuid, string.Empty, 0);
        }

        static public void AddLog(string _log, string _stackTrace, UnityEngine.LogType _type)
        {
            // The check runs before the add and drops only one entry, so the list settles at
            // kARCHIVE_COUNT + 1: with 30, a call finding 31 entries removes the oldest and adds,
            // leaving 31.
            if(m_ListOfLog.Count > kARCHIVE_COUNT)
                m_ListOfLog.RemoveAt(0);

            LOG_DATA data       = new LOG_DATA();
            data.LOG            = _log;
            data.STACK_TRACE    = _stackTrace;
            data.LOG_TYPE       = _type;

            m_ListOfLog.Add(data);
        }

        static public void ClearLog()
        {
            m_ListOfLog.Clear();
        }
    }
}
