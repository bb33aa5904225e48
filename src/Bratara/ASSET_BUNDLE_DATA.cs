/*
 * Builds an ASSET_BUNDLE_DATA from one JSON string. JsonUtility fills the plain fields, and
 * SimpleJSON reads the BUNDLE_SIZE object key by key, because JsonUtility cannot fill a
 * Dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

namespace Bratara
{
	public sealed class ASSET_BUNDLE_DATA
	{
		public string						MANIFEST_NAME;
		public string						HASH;
		public Dictionary<string, double>	BUNDLE_SIZE;
		public double						TOTAL_SIZE;

		public static ASSET_BUNDLE_DATA	ParseTo(string _json)
		{
			JSONNode jsonObject = JSON.Parse(_json);

			ASSET_BUNDLE_DATA data = JsonUtility.FromJson<ASSET_BUNDLE_DATA>(_json);
			// Replaced with a fresh dictionary so that it holds only the sizes read below.
			data.BUNDLE_SIZE = new Dictionary<string, double>();					

			JSONObject sizeObject = jsonObject["BUNDLE_SIZE"].AsObject;
			var enumerator = sizeObject.Keys.GetEnumerator();
			while (enumerator.MoveNext() == true)
			{
				string	key		= enumerator.Current;
				double	value	= sizeObject[key].AsDouble;
				data.BUNDLE_SIZE.Add(key, value);
			}

			return data;
		}
	}
}
