// Stand-in for Firebase's Unity task extensions: a continuation runs on the main thread, here the frame loop's.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Extensions
{
	public static class TaskExtension
	{
		public static Task ContinueWithOnMainThread(this Task task, Action<Task> continuation) => task.ContinueWith(continuation, StandIn.Scheduler);

		public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation) => task.ContinueWith(continuation, StandIn.Scheduler);
	}
}
