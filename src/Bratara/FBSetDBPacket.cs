/*
 * Writes one value to the database path built with AddPath, replacing what is stored there.
 * SetValue must come before Execute, and the outcome goes to the success or failure callback with
 * no result.
 */
using System;
using Firebase.Extensions;
namespace Bratara
{
	public sealed class FBSetDBPacket: FBBasedDBPacket
	{
		private object m_Value;

		public FBSetDBPacket(Action _failurCallback, Action _successCallback): base(_failurCallback, _successCallback)
		{
            m_DatabaseRef = Firebase.Database.FirebaseDatabase.DefaultInstance.RootReference;
        }

        public override void DisposeObject()
        {
			base.DisposeObject();
			m_Value = null;
		}

		public override void Execute(Action _callback)
		{
			m_DatabaseRef.SetValueAsync(m_Value).ContinueWithOnMainThread(task =>
			{
				ExecuteResultCallback(task);
				_callback();
			});
        }
        
		/// <summary>
		/// Whatever object is held when Execute runs is the object written.
		/// </summary>
		public void SetValue(object _value)
		{
			m_Value = _value;
		}
    }
}
