/*
 * Mail definition asset: database paths plus a title, message, attached items and timing fields.
 * IsValidAttribute checks that a mail has text and that every item line is consistent.
 */
using System.Collections.Generic;
using Firebase.Database;
using UnityEngine;

namespace Bratara
{
	public sealed class MailDataObject: ScriptableObject
	{
        public string m_sFirebaseDatabasePath = "MAIL";
        public string m_sFirebaseDatabaseLogPath = "LOG/MAIL";
        /// <summary>
        /// A format string whose {0} placeholder is filled to give a per-user mail path.
        /// </summary>
        public string m_sUserMailPathFormat = "USERS/{0}/MAIL";

        public string m_sUUID;
		public long   m_lSTDT;
        public long   m_lEDDT;
		public string m_sTitle;
		public string m_sMessage;

		public List<BASED_ITEM_DATA> m_ListOfItem;

		public string m_sNote;
		public int   m_nLimitedMin;

		/// <summary>
		/// A null item list is valid. Each item must have either a zero code and zero quantity, or
		/// a non-zero code and non-zero quantity.
		/// </summary>
		public bool IsValidAttribute()
		{
			if (string.IsNullOrEmpty(m_sTitle))
				return false;
			if (string.IsNullOrEmpty(m_sMessage))
				return false;

			if (m_ListOfItem != null)
            {
                int ItemCount = m_ListOfItem.Count;

				for (int i = 0; i < ItemCount; ++i)
                {
					BASED_ITEM_DATA itemData = m_ListOfItem[i];

					// For example, code 0 with quantity 5, or code 7 with quantity 0, is rejected,
					// while code 0 with quantity 0 passes as an empty slot.
					if (itemData.ITEM_CODE == 0 && itemData.QTY != 0)
						return false;
                    if (itemData.ITEM_CODE != 0 && itemData.QTY == 0)
                        return false;
                }
			}
			return true;
		}
	}
}
