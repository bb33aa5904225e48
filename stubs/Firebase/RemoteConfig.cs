// Stand-in for Firebase Remote Config: fetching always works and every key answers its default.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
	public static class FirebaseRemoteConfig
	{
		static readonly Dictionary<string, string> s_Defaults = new Dictionary<string, string>
		{
			{ "NotChurn", "false" },
		};

		public static Task FetchAsync(TimeSpan cacheExpiration)
		{
			// Completes at once, contacting no server and ignoring cacheExpiration, so every key
			// keeps its built-in default, unlike Remote Config, which fetches over the network.
			return Task.CompletedTask;
		}

		public static bool ActivateFetched()
		{
			return true;
		}

		/// <summary>The default for the key; an unknown key gives "", 0 and false.</summary>
		public static ConfigValue GetValue(string key, string config_namespace)
		{
			string text;
			s_Defaults.TryGetValue(key ?? string.Empty, out text);
			return new ConfigValue(text ?? string.Empty);
		}
	}

	public struct ConfigValue
	{
		readonly string m_Text;

		internal ConfigValue(string _text)
		{
			m_Text = _text;
		}

		public string StringValue { get { return m_Text ?? string.Empty; } }

		public bool BooleanValue
		{
			get
			{
				string text = StringValue.Trim().ToLowerInvariant();
				return text == "true" || text == "1" || text == "yes" || text == "on";
			}
		}

		public long LongValue
		{
			get
			{
				long result;
				return long.TryParse(StringValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
			}
		}

		public double DoubleValue
		{
			get
			{
				double result;
				return double.TryParse(StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0.0;
			}
		}
	}
}
