// Stand-in for the Unity engine: the built-in components the scripts touch. There is no renderer,
// no physics and no sound device: each keeps the state the scripts set and read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Animation : Behaviour
	{
		/// <summary>Clips play out at once: there is no animator here.</summary>
		public bool isPlaying => false;
		public string lastPlayed { get; private set; }
		public bool Play(string animation) { lastPlayed = animation; return true; }
		public bool Play() => true;
		public void CrossFade(string animation) { lastPlayed = animation; }
	}

	public sealed class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 1f;
		public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
		/// <summary>A screen point (pixels from the bottom left) as a ray into UI space.</summary>
		public Ray ScreenPointToRay(Vector3 pos) => new Ray(new Vector3(pos.x - Screen.width / 2f, pos.y - Screen.height / 2f, -10f), new Vector3(0, 0, 1));
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public sealed class BoxCollider : Collider
	{
		// serialized, so Instantiate copies a prefab's collider box
		[SerializeField] Vector3 m_Center, m_Size;
		public Vector3 center { get => m_Center; set => m_Center = value; }
		public Vector3 size { get => m_Size; set => m_Size = value; }
	}

	public class Renderer : Component
	{
		public Material sharedMaterial { get; set; } = new Material();
	}

	public sealed class ParticleSystem : Component
	{
		MinMaxCurve m_Rate;
		/// <summary>Particles play out at once: there is no renderer here.</summary>
		public bool isPlaying => false;
		public void Play() { }
		public void Stop() { }
		public EmissionModule emission => new EmissionModule(this);

		public struct EmissionModule
		{
			readonly ParticleSystem m_System;
			internal EmissionModule(ParticleSystem system) { m_System = system; }
			public MinMaxCurve rateOverTime { get => m_System.m_Rate; set => m_System.m_Rate = value; }
		}

		public struct MinMaxCurve
		{
			public float constantMin { get; set; }
			public float constantMax { get; set; }
		}
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool isPlaying { get; private set; }
		/// <summary>Every clip started, newest last, as a speaker would have sounded them.</summary>
		public readonly List<string> Played = new List<string>();
		public void Play() { if (clip == null) return; isPlaying = true; Played.Add(clip.name); }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip _clip) { if (_clip != null) Played.Add(_clip.name); }
		public void PlayOneShot(AudioClip _clip, float _volume) => PlayOneShot(_clip);
	}

	/// <summary>There is no Android device: the calls are accepted and nothing happens, except that the game's activity
	/// grants a permission asked by a check…Permission method, answering "true" to the AndroidManager object's
	/// ReceiveCallback as its UnitySendMessage would.</summary>
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject() { }
		public AndroidJavaObject(string className, params object[] args) { }
		public void Call(string methodName, params object[] args)
		{
			if (methodName.StartsWith("check") && methodName.EndsWith("Permission")) StandIn.SendMessage("AndroidManager", "ReceiveCallback", "true");
		}
		public T Call<T>(string methodName, params object[] args) => default;
		public T GetStatic<T>(string fieldName) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default;
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public class UnityEvent
	{
		event UnityAction m_Calls;
		public void AddListener(UnityAction call) => m_Calls += call;
		public void Invoke() => m_Calls?.Invoke();
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>Only a using line names this namespace; one scene is ever loaded.</summary>
	public static class SceneManager { }
}

namespace UnityEngine
{
	/// <summary>There is no device to shake: the vibrations asked for are counted.</summary>
	public static class Handheld
	{
		public static int Vibrations { get; private set; }
		public static void Vibrate() { Vibrations++; }
	}
}
