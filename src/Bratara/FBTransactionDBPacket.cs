/*
 * Inserts a map of values under a new child of a database node inside a transaction, and only when
 * that child does not exist yet. AddValue fills the map before Execute. If the key is already
 * present, the transaction aborts and the failure callback runs.
 */
using System;
using System.Collections.Generic;
using Firebase.Database;
using Firebase.Extensions;
namespace Bratara
{
	public sealed class FBTransactionDBPacket: FBBasedDBPacket
	{
		/// <summary>
		/// Becomes the new child's value exactly as built by AddValue, so its keys are the nested
		/// child names.
		/// </summary>
		private Dictionary<string, object> m_Value = new Dictionary<string, object>();
		/// <summary>
		/// Child name checked for and then inserted; the match is ordinal and case-sensitive.
		/// </summary>
		private string                     m_TransactionKey;
		
		public FBTransactionDBPacket(string _transactionKey, Action _failurCallback, Action _successCallback) : base(_failurCallback, _successCallback)
		{
			m_TransactionKey = _transactionKey;
		}

		public override void DisposeObject()
		{
			base.DisposeObject();
			m_Value.Clear();
			m_Value = null;
		}

        public override void Execute(Action _callback)
		{
			m_DatabaseRef.RunTransaction((MutableData mutableData)=>
            {
				// A node that is missing or is not a map becomes a new empty map, so the first
				// insert creates it.
				Dictionary<string, object> dictionary = mutableData.Value as Dictionary<string, object>;

				if(dictionary != null)
				{
					using (Dictionary<string, object>.Enumerator enumerator = dictionary.GetEnumerator())
					{
						while(enumerator.MoveNext())
						{
							if (string.Equals(m_TransactionKey, enumerator.Current.Key) == false)
								continue;

							// The key already exists, so the transaction stops without writing,
							// leaving the earlier entry unchanged.
							return TransactionResult.Abort();
						}

					}
				}
				else
				{
					dictionary = new Dictionary<string, object>();
				}

 				dictionary.Add(m_TransactionKey, m_Value);
				mutableData.Value = dictionary;
                
                return TransactionResult.Success(mutableData);
            }).ContinueWithOnMainThread(task =>
            {
				ExecuteResultCallback(task);
				_callback();
			});
        }
        
        /// <summary>
        /// Uses Dictionary.Add, which throws ArgumentException if the same key is added twice.
        /// </summary>
        public void AddValue(string _key, object _value)
        {
            m_Value.Add(_key, _value);
        }

        /// <summary>
        /// Integer keys are stored as decimal strings, so 3 becomes child "3" and can collide with
        /// a string key "3".
        /// </summary>
        public void AddValue(int _key, object _value)
        {
			m_Value.Add(_key.ToString(), _value);
        }
    }
}
