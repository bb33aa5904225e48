// Stand-in for the Unity editor's AssetDatabase: assets by their project path (Assets/...), as the
// game reads bundle assets in editor mode. Missing art comes back as a blank placeholder.
using System.IO;

namespace UnityEditor
{
	public static class AssetDatabase
	{
		public static T LoadAssetAtPath<T>(string assetPath) where T : UnityEngine.Object =>
			UnityEngine.Resources.LoadFile(Path.Combine(UnityEngine.StandIn.RootPath, assetPath), typeof(T)) as T;
	}
}
