// Stand-in for the Metaps NAS offerwall plugin (Nas, Nas.MiniJSON): the offerwall opens and closes at once, and its answers come as messages to the GameObject named in init, with JSON text.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Nas
{
	public class Plugin
	{
		/// <summary>Stand-in switch for tests: the user's point balance on the offerwall (default 0); a purchase reduces it.</summary>
		public static int StandInPoints = 0;

		static Plugin s_Instance = new Plugin();

		static Plugin() { StandIn.Resetting += () => { StandInPoints = 0; s_Instance = new Plugin(); }; }

		string m_sGameObjectName;

		Plugin() { }

		public static Plugin Instance
		{
			get { return s_Instance; }
		}

		/// <summary>Only the first call counts; the answers go to the GameObject with that name.</summary>
		public void init(bool debug, string userId, string gameObjectName)
		{
			if (m_sGameObjectName == null)
				m_sGameObjectName = gameObjectName;
		}

		/// <summary>Opens the offerwall, which the player closes at once.</summary>
		public void open(string uniqueKey)
		{
			Send("OnNASWallCloseBinding", "offerwall");
		}

		public void getUserPoint()
		{
			Send("OnUserPointSuccessBinding", ToJson(new Dictionary<string, object> { { "point", StandInPoints } }));
		}

		/// <summary>Buys the item for that many points; the purchase count reported is the points spent.</summary>
		public void purchaseItem(string itemId, int point)
		{
			if (point <= 0)
			{
				Send("OnPurchaseItemErrorBinding", ToJson(new Dictionary<string, object> { { "itemId", itemId }, { "error", "invalid point" } }));
				return;
			}
			if (point > StandInPoints)
			{
				Send("OnPurchaseItemNotEnoughPointBinding", ToJson(new Dictionary<string, object> { { "itemId", itemId }, { "point", StandInPoints } }));
				return;
			}

			StandInPoints -= point;
			Send("OnPurchaseItemSuccessBinding", ToJson(new Dictionary<string, object>
			{
				{ "itemId", itemId },
				{ "purchaseCount", point },
				{ "point", StandInPoints },
				{ "unit", "point" },
			}));
		}

		void Send(string _method, string _json)
		{
			string name = m_sGameObjectName;
			if (name == null)
				return;
			StandIn.Post(() => StandIn.SendMessage(name, _method, _json));
		}

		static string ToJson(Dictionary<string, object> _dict)
		{
			return JsonSerializer.Serialize(_dict);
		}
	}
}

namespace Nas.MiniJSON
{
	public static class Json
	{
		/// <summary>JSON text to Dictionary&lt;string,object&gt;, List&lt;object&gt;, long, double, string, bool or null; null for text that does not parse.</summary>
		public static object Deserialize(string json)
		{
			if (json == null)
				return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
					return ToObject(doc.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object ToObject(JsonElement _element)
		{
			switch (_element.ValueKind)
			{
				case JsonValueKind.Object:
					var dict = new Dictionary<string, object>();
					foreach (JsonProperty property in _element.EnumerateObject())
						dict[property.Name] = ToObject(property.Value);
					return dict;
				case JsonValueKind.Array:
					var list = new List<object>();
					foreach (JsonElement item in _element.EnumerateArray())
						list.Add(ToObject(item));
					return list;
				case JsonValueKind.String:
					return _element.GetString();
				case JsonValueKind.Number:
					long integer;
					if (_element.TryGetInt64(out integer))
						return integer;
					return _element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
