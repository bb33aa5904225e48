/*
 * Adds one string entry under a database node inside a transaction, as a write-once insert. If the
 * node already has a child named by the transaction key, the transaction aborts and the failure
 * callback runs; otherwise the entry is added alongside the existing children.
 */
using System;
using System.Collections.Generic;
using Firebase.Database;
using Firebase.Extensions;
namespace Bratara
{
	public sealed class FBSetTransactionDBPacket: FBBasedDBPacket
    {
        private string  m_Value;
		/// <summary>
		/// Name of the child to insert. It is compared with the node's existing keys using ordinal
		/// string equality.
		/// </summary>
		private string  m_TransactionKey;
		
		public FBSetTransactionDBPacket(string _transactionKey, Action _failurCallback, Action _successCallback) : base(_failurCallback, _successCallback)
        {
			m_TransactionKey = _transactionKey;
        }
        public override void DisposeObject()
        {
			base.DisposeObject();
        }

        /// <summary>
        /// The handler reads the current node as a dictionary; a missing node or a node that is not
        /// a dictionary becomes a new empty one.
        /// </summary>
        public override void Execute(Action _callback)
		{
			m_DatabaseRef.RunTransaction((MutableData mutableData)=>
            {
				Dictionary<string, object> dictionary = mutableData.Value as Dictionary<string, object>;

				if(dictionary != null)
				{
					using (Dictionary<string, object>.Enumerator enumerator = dictionary.GetEnumerator())
					{
						while(enumerator.MoveNext())
						{
							// For example, with the key "k1": if the node holds { k0, k1 }, the
							// match on k1 aborts; if it holds { k0 }, the loop ends and k1 is
							// added.
							if (string.Equals(m_TransactionKey, enumerator.Current.Key) == false)
								continue;

							return TransactionResult.Abort();
						}

					}
				}
				else
				{
					dictionary = new Dictionary<string, object>();
				}

 				// Cannot throw for a duplicate key, because the loop above aborts first whenever
 				// the key is already present.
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
		/// Should be set before Execute; the string is stored as the new child's value.
		/// </summary>
		public void SetValue(string _value)
		{
			m_Value = _value;
		}
	}
}
