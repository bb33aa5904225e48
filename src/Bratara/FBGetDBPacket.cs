using System;
using Firebase.Database;
namespace Bratara
{
	public sealed class FBGetDBPacket: FBBasedDBPacket
	{
		public FBGetDBPacket(Action _failurCallback,Action<string> _successCallback):
			base (_failurCallback, _successCallback)
		{

		}
        /// <summary>
        /// Reads task.Result before the fault check, so a failed read throws here and _callback is
        /// never reached.
        /// </summary>
        public override void Execute(Action _callback)
		{
			m_DatabaseRef.GetValueAsync().ContinueWith(task =>
			{
				ExecuteResultCallback(task, task.Result.GetRawJsonValue());
				_callback();
			});
		}
	}
}
