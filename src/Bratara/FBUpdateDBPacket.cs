using System;
using Firebase.Database;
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
            m_DatabaseRef.UpdateChildrenAsync(m_Value).ContinueWith(task =>
            {
                ExecuteResultCallback(task);
				_callback();
			});
        }

        /// <summary>
        /// Repeated integer adds for one key are summed, for example 3 then 2 gives 5; the stored
        /// value must already be an int.
        /// </summary>
        public void AddValue(string _key, int _value)
		{
			object resultValue;
			if (m_Value.TryGetValue(_key, out resultValue) == true)
                m_Value[_key] = (int)resultValue + _value;
            else
                m_Value.Add(_key, _value);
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
