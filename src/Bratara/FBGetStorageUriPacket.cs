using System;
using Firebase.Storage;

namespace Bratara
{
	public sealed class FBGetStorageUriPacket: FBBasedStoragePacket
	{
        public FBGetStorageUriPacket(Action _failurCallback, Action<string> _successCallback): base(_failurCallback, _successCallback)
        {
            
        }

        public override void Execute(Action _callback)
        {
			// Reads the result before checking the task, so a failed lookup throws instead of
			// calling failure.
			GetStorageReference().GetDownloadUrlAsync().ContinueWith(_task =>
			{
				ExecuteResultCallback(_task, _task.Result.ToString());
				_callback();
			});
        }
    }
}
