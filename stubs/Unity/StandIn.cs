// Stand-in for the Unity engine: the parts of the host's job that the other stand-ins share,
// the project's folders and the frame loop's thread, on which Unity runs every script callback.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static partial class StandIn
	{
		static string s_Root;

		/// <summary>The folder holding Game.csproj (Assets/ and stubs/ are beside it).</summary>
		public static string RootPath
		{
			get
			{
				if (s_Root != null) return s_Root;
				string dir = Environment.GetEnvironmentVariable("GAME_ROOT");
				if (string.IsNullOrEmpty(dir))
				{
					dir = AppContext.BaseDirectory;
					while (dir != null && !File.Exists(Path.Combine(dir, "Game.csproj")))
						dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
					if (dir == null) dir = Directory.GetCurrentDirectory();
				}
				return s_Root = Path.GetFullPath(dir);
			}
		}

		/// <summary>The frame loop's scheduler: tasks and continuations queued here run on the loop's thread, in order.</summary>
		public static readonly LoopScheduler Scheduler = new LoopScheduler();

		/// <summary>Runs the action on the frame loop's thread, after what is already queued.</summary>
		public static void Post(Action _action)
		{
			Task.Factory.StartNew(_action, CancellationToken.None, TaskCreationOptions.None, Scheduler);
		}

		/// <summary>Runs the action now, inside the loop, so that continuations it starts come back to the loop; then runs what is queued.</summary>
		public static void Run(Action _action)
		{
			if (Scheduler.IsRunningHere) { _action(); return; }
			Task.Factory.StartNew(_action, CancellationToken.None, TaskCreationOptions.None, Scheduler);
			Scheduler.RunPending();
		}
	}

	public sealed class LoopScheduler : TaskScheduler
	{
		readonly Queue<Task> m_Queue = new Queue<Task>();
		readonly object m_Lock = new object();
		[ThreadStatic] static bool t_Running;

		protected override void QueueTask(Task task) { lock (m_Lock) m_Queue.Enqueue(task); }
		protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) => false;
		protected override IEnumerable<Task> GetScheduledTasks() { lock (m_Lock) return m_Queue.ToArray(); }

		/// <summary>Runs queued tasks, and those they queue, until none is left.</summary>
		public void RunPending()
		{
			if (t_Running) return;
			t_Running = true;
			try
			{
				while (true)
				{
					Task next;
					lock (m_Lock)
					{
						if (m_Queue.Count == 0) return;
						next = m_Queue.Dequeue();
					}
					TryExecuteTask(next);
					if (next.IsFaulted) Debug.LogException(next.Exception.InnerException);
				}
			}
			finally { t_Running = false; }
		}

		public bool IsRunningHere => t_Running;
		public bool HasPending { get { lock (m_Lock) return m_Queue.Count > 0; } }
		internal void Clear() { lock (m_Lock) m_Queue.Clear(); }
	}
}
