// Stand-in for Firebase Realtime Database: references, snapshots, writes, transactions and listeners,
// all served by the in-process tree of Firebase.Server.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Firebase.Database
{
	public sealed class FirebaseDatabase
	{
		static readonly FirebaseDatabase s_Default = new FirebaseDatabase();

		FirebaseDatabase() { }

		public static FirebaseDatabase DefaultInstance { get { return s_Default; } }

		public DatabaseReference RootReference { get { return new DatabaseReference(new string[0]); } }

		public DatabaseReference GetReference(string path)
		{
			return new DatabaseReference(Server.Split(path));
		}
	}

	/// <summary>A place in the tree; the listeners belong to the place, not to this object.</summary>
	public class Query
	{
		internal readonly string[] m_Path;

		internal Query(string[] _path)
		{
			m_Path = _path;
		}

		public event EventHandler<ValueChangedEventArgs> ValueChanged
		{
			add { Server.AddListener(this, Server.kVALUE, value); }
			remove { Server.RemoveListener(this, Server.kVALUE, value); }
		}

		public event EventHandler<ChildChangedEventArgs> ChildChanged
		{
			add { Server.AddListener(this, Server.kCHILD_CHANGED, value); }
			remove { Server.RemoveListener(this, Server.kCHILD_CHANGED, value); }
		}

		public event EventHandler<ChildChangedEventArgs> ChildRemoved
		{
			add { Server.AddListener(this, Server.kCHILD_REMOVED, value); }
			remove { Server.RemoveListener(this, Server.kCHILD_REMOVED, value); }
		}

		public Task<DataSnapshot> GetValueAsync()
		{
			try
			{
				Server.CheckKeys(m_Path);
				return Task.FromResult(new DataSnapshot(Server.Find(m_Path)));
			}
			catch (Exception e)
			{
				return Task.FromException<DataSnapshot>(e);
			}
		}
	}

	public sealed class DatabaseReference : Query
	{
		internal DatabaseReference(string[] _path) : base(_path) { }

		/// <summary>The last segment of the path; null at the root.</summary>
		public string Key { get { return m_Path.Length == 0 ? null : m_Path[m_Path.Length - 1]; } }

		public DatabaseReference Child(string pathString)
		{
			return new DatabaseReference(m_Path.Concat(Server.Split(pathString)).ToArray());
		}

		/// <summary>A child with a new unique key that sorts after the keys pushed before it.</summary>
		public DatabaseReference Push()
		{
			return new DatabaseReference(m_Path.Append(Server.NewPushKey()).ToArray());
		}

		/// <summary>Replaces the node; null deletes it.</summary>
		public Task SetValueAsync(object value)
		{
			return Server.Write(new List<KeyValuePair<string[], object>> { new KeyValuePair<string[], object>(m_Path, value) });
		}

		/// <summary>Sets each key (a path under this node) at once; null deletes. Overlapping paths are refused.</summary>
		public Task UpdateChildrenAsync(IDictionary<string, object> update)
		{
			var writes = new List<KeyValuePair<string[], object>>();
			if (update != null)
			{
				foreach (KeyValuePair<string, object> pair in update)
					writes.Add(new KeyValuePair<string[], object>(m_Path.Concat(Server.Split(pair.Key)).ToArray(), pair.Value));
			}
			return Server.Write(writes);
		}

		/// <summary>Runs the function on the current value; Abort fails the task, Success writes the new value.</summary>
		public Task<DataSnapshot> RunTransaction(Func<MutableData, TransactionResult> transaction)
		{
			return Server.Transaction(m_Path, transaction);
		}
	}

	public sealed class DataSnapshot
	{
		readonly object m_Node;

		internal DataSnapshot(object _node)
		{
			m_Node = _node;
		}

		/// <summary>JSON text of the node as it was when read; null when there was none.</summary>
		public string GetRawJsonValue()
		{
			return Server.Render(m_Node);
		}
	}

	public sealed class MutableData
	{
		internal MutableData(object _value)
		{
			Value = _value;
		}

		/// <summary>Dictionary&lt;string,object&gt;, List&lt;object&gt;, string, long, double, bool or null.</summary>
		public object Value { get; set; }
	}

	public sealed class TransactionResult
	{
		internal bool Aborted;
		internal MutableData Data;

		TransactionResult() { }

		public static TransactionResult Abort()
		{
			return new TransactionResult { Aborted = true };
		}

		public static TransactionResult Success(MutableData resultData)
		{
			return new TransactionResult { Data = resultData };
		}
	}

	public sealed class ValueChangedEventArgs : EventArgs
	{
		internal ValueChangedEventArgs(DataSnapshot _snapshot)
		{
			Snapshot = _snapshot;
		}

		public DataSnapshot Snapshot { get; private set; }

		public DatabaseError DatabaseError { get { return null; } }
	}

	public sealed class ChildChangedEventArgs : EventArgs
	{
		internal ChildChangedEventArgs(DataSnapshot _snapshot)
		{
			Snapshot = _snapshot;
		}

		public DataSnapshot Snapshot { get; private set; }

		public DatabaseError DatabaseError { get { return null; } }
	}
}
