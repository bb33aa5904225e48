/*
 * Fetches Firebase Remote Config with a zero cache age, activates whatever was fetched, and reads
 * typed values whose keys are enum member names.
 */
using System;
using Firebase.RemoteConfig;
namespace Bratara
{
	public sealed class RemoteConfigManager : SingletonObject<RemoteConfigManager>
	{
		public RemoteConfigManager()
		{
		}
        public void Initialization()
        {
            // The continuation calls ActivateFetched whatever the task's outcome, and it is not
            // marshalled to Unity's main thread.
            FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero).ContinueWith(task =>
            {
                FirebaseRemoteConfig.ActivateFetched();
            });
		}

        /// <summary>
        /// The key is the enum member's name as given by ToString, so a member named MaxLevel reads
        /// the config key "MaxLevel".
        /// </summary>
        private ConfigValue GetValue(Enum _key)
		{
			string key = _key.ToString();
			return FirebaseRemoteConfig.GetValue(key, null);
		}
		public bool GetBooleanValue(Enum _key)
		{
			return GetValue(_key).BooleanValue;
		}
        public string GetStringValue(Enum _key)
		{
			return GetValue(_key).StringValue;
		}
		public long GetLongValue(Enum _key)
		{
			return GetValue(_key).LongValue;
		}
		public double GetDoubleValue(Enum _key)
		{
			return GetValue(_key).DoubleValue;
		}
	}
}
