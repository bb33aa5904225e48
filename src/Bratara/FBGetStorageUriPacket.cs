using System;
using Firebase.Storage;
using Firebase.Extensions;

namespace Bratara
{
	public sealed class FBGetStorageUriPacket: FBBasedStoragePacket
	{
        public FBGetStorageUriPacket(Action _failurCallback, Action<string> _successCallback): base(_failurCallback, _successCallback)
        {
            
        }

        public override void Execute(Action _callback)
        {
			// A failed lookup has no address to read, so it goes to the failure callback.
			GetStorageReference().GetDownloadUrlAsync().ContinueWithOnMainThread(_task =>
			{
				ExecuteResultCallback(_task, IsError(_task) ? null : _task.Result.ToString());
				_callback();
			});
        }
    }
}
