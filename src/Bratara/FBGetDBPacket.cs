using System;
using Firebase.Database;
using Firebase.Extensions;
namespace Bratara
{
	public sealed class FBGetDBPacket: FBBasedDBPacket
	{
		public FBGetDBPacket(Action _failurCallback,Action<string> _successCallback):
			base (_failurCallback, _successCallback)
		{

		}
        /// <summary>
        /// A failed read has no result to read, so it goes to the failure callback without one.
        /// </summary>
        public override void Execute(Action _callback)
		{
			m_DatabaseRef.GetValueAsync().ContinueWithOnMainThread(task =>
			{
				ExecuteResultCallback(task, IsError(task) ? null : task.Result.GetRawJsonValue());
				_callback();
			});
		}
	}
}
