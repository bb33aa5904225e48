/*
 * Packets that read or write the realtime database at a path built step by step from the database
 * root. Each AddPath call moves the shared reference one level deeper, and the subclass's Execute
 * later runs against wherever the reference ends up.
 */
using System;
using Firebase.Database;
using UnityEngine;

namespace Bratara
{
	public abstract class FBBasedDBPacket: FBBasedPacket
	{
		/// <summary>
		/// Starts at the database root and is replaced by a child reference on each AddPath, so the
		/// order of AddPath calls sets the final path.
		/// </summary>
		protected DatabaseReference m_DatabaseRef;
        
		public FBBasedDBPacket(Action _failurCallback, Action _successCallback) : base (_failurCallback, _successCallback)
		{
			m_DatabaseRef = FirebaseDatabase.DefaultInstance.RootReference;
		}
		public FBBasedDBPacket(Action _failurCallback, Action<string> _successCallback) : base (_failurCallback, _successCallback)
		{
			m_DatabaseRef = FirebaseDatabase.DefaultInstance.RootReference;
		}

        public override void DisposeObject()
        {
			base.DisposeObject();

			m_DatabaseRef = null;
		}

		/// <summary>
		/// Steps are cumulative: AddPath("A") then AddPath("B") leaves the reference at A/B.
		/// </summary>
		public virtual void AddPath(string _childName)
		{
			m_DatabaseRef = m_DatabaseRef.Child(_childName);
		}

		/// <summary>
		/// Moves to a new child whose key Push generates, so a following write lands under a fresh
		/// entry rather than an existing one.
		/// </summary>
		public void AddPath()
        {
			m_DatabaseRef = m_DatabaseRef.Push();
        }
		/// <summary>
		/// Gives the last segment of the current reference, which after AddPath() is the generated
		/// key.
		/// </summary>
		public string GetPushPath()
		{
			return m_DatabaseRef.Key;
		}

        public void AddPathForUUID()
        {
            string uuid = SingletonGameObject<FirebaseManager>.Instance.GetUUID();
            AddPath(uuid);
        }

        /// <summary>
        /// Generates a key under the current reference without moving to it.
        /// </summary>
        public string GetRandomPath()
        {
            return m_DatabaseRef.Push().Key;
        }
	}
}
