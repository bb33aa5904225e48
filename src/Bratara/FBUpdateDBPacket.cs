using System;
using Firebase.Database;
using Firebase.Extensions;
using System.Collections.Generic;


namespace Bratara
{
	/// <summary>
	/// Sends a multi-path update; keys may be relative paths under the reference.
	/// </summary>
	public sealed class FBUpdateDBPacket: FBBasedDBPacket
	{
		private Dictionary<string, object> m_Value = new Dictionary<string, object>();

        public FBUpdateDBPacket(Action _failurCallback, Action _successCallback): base(_failurCallback, _successCallback)
        {
            
        }

        public override void DisposeObject()
        {
			base.DisposeObject();
			m_Value.Clear();
			m_Value = null;
		}

        public override void Execute(Action _callback)
		{
            m_DatabaseRef.UpdateChildrenAsync(m_Value).ContinueWithOnMainThread(task =>
            {
                ExecuteResultCallback(task);
				_callback();
			});
        }

        /// <summary>
        /// A repeated integer for one key replaces the earlier one: callers pass whole values, built
        /// on GetValue when the key may already be set.
        /// </summary>
        public void AddValue(string _key, int _value)
		{
			m_Value[_key] = _value;
        }

        /// <summary>
        /// The integer this update already sets for the key, or _default when it sets none.
        /// </summary>
        public int GetValue(string _key, int _default)
		{
			object resultValue;
			return m_Value.TryGetValue(_key, out resultValue) == true ? (int)resultValue : _default;
        }

        /// <summary>
        /// The first value for a key wins; later ones are ignored.
        /// </summary>
        public void AddValue(string _key, object _value)
		{
			if (m_Value.ContainsKey(_key) == true)
				return;

			m_Value.Add(_key, _value);
        }

        public void AddValue(int _key, object _value)
        {
			m_Value.Add(_key.ToString(), _value);
        }
    }
}
