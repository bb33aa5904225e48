/*
 * Downloads a storage file and passes its contents to the success callback as UTF-8 text.
 */
using System;
using Firebase.Storage;
using Firebase.Extensions;
using System.Text;
using UnityEngine;
namespace Bratara
{
	public sealed class FBGetStoragePacket: FBBasedStoragePacket
	{
		public FBGetStoragePacket(Action _failurCallback, Action<string> _successCallback): base (_failurCallback, _successCallback)
		{
		}

        public override void Execute(Action _callback)
        {
			// The most bytes GetBytesAsync will accept: 1 × 1024 × 1024 = 1,048,576 bytes (1 MiB).
			const long kMaxAllowedSize = 1 * 1024 * 1024;
			GetStorageReference().GetBytesAsync(kMaxAllowedSize).ContinueWithOnMainThread(_task =>
			{
				// The bytes are decoded as UTF-8 text; a failed download has none.
				string result = IsError(_task) ? null : Encoding.UTF8.GetString(_task.Result);

                ExecuteResultCallback(_task, result);
                // Runs after the result callbacks; FirebaseManager uses it to remove this packet
                // from its queue.
                _callback();
			});
        }
    }
}
