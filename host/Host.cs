// The host's part of the start: lays out the scene the game expects, runs the frame loop, and turns
// typed lines into what a player's finger and the engine would deliver.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Bratara;
using UnityEngine;

namespace GameHost
{
	public sealed class Host
	{
		readonly TextWriter m_Out;
		int m_UrlsShown;
		bool m_Quit;
		readonly System.Collections.Generic.HashSet<(Component, string)> m_Wired = new System.Collections.Generic.HashSet<(Component, string)>();

		public Host(TextWriter _out) { m_Out = _out; }

		public bool Quit => m_Quit || StandIn.QuitRequested;

		/// <summary>The scene: camera, UI root, the two audio sources and the Initialization object, whose Awake starts the game.</summary>
		public void Boot(bool _useBundle)
		{
			Tagged("Main Camera", kTAG.MainCamera).AddComponent<Camera>();
			Tagged("UI Root", kTAG.UIRoot);
			Tagged("BGM", kTAG.AudioSourceForBGM).AddComponent<AudioSource>();
			Tagged("Effect", kTAG.AudioSourceForEffect).AddComponent<AudioSource>();
			Resources.Asset<AssetBundleConstants>().UseBundle = _useBundle;
			StandIn.Run(() =>
			{
				var init = Resources.Placeholder(typeof(Initialization), false);
				init.tag = kTAG.Initialization.ToString();
				init.SetActive(true);
			});
			StandIn.Frame();
		}

		static GameObject Tagged(string _name, kTAG _tag) => new GameObject(_name) { tag = _tag.ToString() };

		/// <summary>Runs one typed line; false when it is not understood.</summary>
		public bool Execute(string _line)
		{
			var words = _line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) return true;
			switch (words[0])
			{
				case "frames": StandIn.Frames(int.Parse(words[1])); break;
				case "seconds": StandIn.Seconds(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
				case "tap": StandIn.Tap(); StandIn.Frame(); break;
				case "back": StandIn.Key(KeyCode.Escape); StandIn.Frame(); break;
				case "logo": return Press("UILogo", "DisposeLogo");
				case "end" when words.Length == 3: return AnimationEnd(words[1], words[2]);
				case "press" when words.Length == 3: return Press(words[1], words[2]);
				case "type" when words.Length >= 3: return SetWidget(words[1], words[2], string.Join(" ", words.Skip(3)), null);
				case "slide" when words.Length >= 4: return SetWidget(words[1], words[2], words[3], words.ElementAtOrDefault(4));
				case "toggle" when words.Length >= 4: return SetWidget(words[1], words[2], words[3] == "on" ? "true" : "false", words.ElementAtOrDefault(4));
				case "focus" when words.Length == 2: StandIn.Focus(words[1] == "on"); StandIn.Frame(); break;
				case "print": m_Out.Write(Screen()); break;
				case "quit": m_Quit = true; break;
				default: return false;
			}
			ShowUrls();
			return true;
		}

		void ShowUrls()
		{
			for (; m_UrlsShown < StandIn.OpenedUrls.Count; m_UrlsShown++) m_Out.WriteLine("open " + StandIn.OpenedUrls[m_UrlsShown]);
			if (StandIn.QuitRequested) m_Out.WriteLine("quit");
		}

		/// <summary>The active component of a type by name, or with "#n" the nth active one (slots in a list).</summary>
		public static Component Find(string _spec)
		{
			string name = _spec;
			int nth = 1;
			int hash = _spec.IndexOf('#');
			if (hash > 0) { name = _spec.Substring(0, hash); nth = int.Parse(_spec.Substring(hash + 1)); }
			return StandIn.SceneObjects(false).SelectMany(g => g.GetComponents<MonoBehaviour>())
				.Where(c => c.GetType().Name == name && c.enabled).Skip(nth - 1).FirstOrDefault();
		}

		/// <summary>A button's handler, as the prefab wires it: a method on the component, private ones too.</summary>
		bool Press(string _spec, string _method)
		{
			var target = Find(_spec);
			if (target == null || !StandIn.SendMessage(target, _method)) { m_Out.WriteLine("no " + _spec + "." + _method); return true; }
			StandIn.Frame();
			ShowUrls();
			return true;
		}

		/// <summary>The end event of the animations now playing on every active component of the type (a clip calls a method by name).</summary>
		bool AnimationEnd(string _type, string _method)
		{
			var targets = StandIn.SceneObjects(false).SelectMany(g => g.GetComponents<MonoBehaviour>()).Where(c => c.GetType().Name == _type).ToList();
			if (targets.Count == 0) { m_Out.WriteLine("no " + _type); return true; }
			foreach (var target in targets) StandIn.SendMessage(target, _method);
			StandIn.Frame();
			ShowUrls();
			return true;
		}

		/// <summary>Types into a UIInput, moves a UISlider or flips a UIToggle held in a field of the component, then fires the handler the prefab wires to its change.</summary>
		bool SetWidget(string _spec, string _field, string _value, string _handler)
		{
			var target = Find(_spec);
			var field = target?.GetType().GetField(_field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (field == null) { m_Out.WriteLine("no " + _spec + "." + _field); return true; }
			var widget = field.GetValue(target) as Component;
			var onChange = (widget as UIInput)?.onChange ?? (widget as UISlider)?.onChange ?? (widget as UIToggle)?.onChange;
			// a screen that keeps only its input's label: the typed text shows there, as NGUI's UIInput writes it
			if (onChange == null && widget is UILabel typed) { StandIn.Run(() => typed.text = _value); StandIn.Frame(); return true; }
			if (onChange == null) { m_Out.WriteLine("no widget " + _spec + "." + _field); return true; }
			// wired once, as the prefab would have it: NGUI then calls it with current set on each change
			if (_handler != null && m_Wired.Add((widget, _handler))) onChange.Add(new EventDelegate((MonoBehaviour)target, _handler));
			StandIn.Run(() =>
			{
				switch (widget)
				{
					case UIInput input: input.value = _value; break;
					case UISlider slider: slider.value = float.Parse(_value, CultureInfo.InvariantCulture); break;
					case UIToggle toggle: toggle.value = _value == "true"; break;
				}
			});
			StandIn.Frame();
			ShowUrls();
			return true;
		}

		/// <summary>The active objects under the UI root, indented by hierarchy, with their labels' text, sprite and texture names.</summary>
		public string Screen()
		{
			var sb = new StringBuilder();
			var root = GameObject.FindWithTag(kTAG.UIRoot.ToString());
			if (root != null) foreach (Transform child in root.transform) Print(child.gameObject, 0, sb);
			return sb.ToString();
		}

		static bool Print(GameObject _go, int _depth, StringBuilder _sb)
		{
			if (!_go.activeSelf) return false;
			var line = new StringBuilder(new string(' ', _depth * 2)).Append(_go.name.Replace("(Clone)", ""));
			bool content = false;
			foreach (var c in _go.GetComponents<Component>())
			{
				switch (c)
				{
					case UILabel label when label.enabled && !string.IsNullOrEmpty(label.text): line.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"'); content = true; break;
					case UISprite sprite when sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName): line.Append(" [sprite ").Append(sprite.spriteName).Append(']'); content = true; break;
					case UITexture texture when texture.enabled && texture.mainTexture != null: line.Append(" [texture ").Append(texture.mainTexture.name).Append(']'); content = true; break;
				}
			}
			var children = new StringBuilder();
			foreach (Transform child in _go.transform) content |= Print(child.gameObject, _depth + 1, children);
			if (content || _go.GetComponent<H5Object>() != null) _sb.AppendLine(line.ToString()).Append(children);
			return content;
		}
	}
}
