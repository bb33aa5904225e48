// Stand-in for NGUI (the UI library), written from the game's callers: EventDelegate, one entry of
// a control's onClick/onChange list. It holds either a callback given in code or, as a prefab wires
// it, a script and the name of its method (public or not), called by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[SerializeField] MonoBehaviour m_Target;
	[SerializeField] string m_MethodName;
	Callback m_Callback;

	EventDelegate() { }
	public EventDelegate(Callback call) { m_Callback = call; }
	public EventDelegate(MonoBehaviour target, string methodName)
	{
		m_Target = target;
		m_MethodName = methodName;
	}

	public MonoBehaviour target => m_Target;
	public string methodName => m_MethodName;

	/// <summary>
	/// Calls the callback, or the named method of the target. A method taking parameters gets, for
	/// each, the value of the control now changing (bool: UIToggle.current, float: UIProgressBar.current,
	/// string: UIInput.current or UIPopupList.current), as a prefab binds it; otherwise the default.
	/// </summary>
	public void Execute()
	{
		if (m_Callback != null) { m_Callback(); return; }
		if (m_Target == null || string.IsNullOrEmpty(m_MethodName)) return;
		MethodInfo method = FindMethod(m_Target.GetType(), m_MethodName);
		if (method == null)
		{
			Debug.LogError("EventDelegate: " + m_Target.GetType().Name + " has no method " + m_MethodName);
			return;
		}
		var parameters = method.GetParameters();
		var args = new object[parameters.Length];
		for (int i = 0; i < args.Length; i++) args[i] = CurrentValue(parameters[i].ParameterType);
		try { method.Invoke(m_Target, args); }
		catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
	}

	static MethodInfo FindMethod(Type _type, string _name)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (Type t = _type; t != null; t = t.BaseType)
		{
			MethodInfo found = null;
			foreach (var m in t.GetMethods(flags))
				if (m.Name == _name && (found == null || m.GetParameters().Length < found.GetParameters().Length)) found = m;
			if (found != null) return found;
		}
		return null;
	}

	static object CurrentValue(Type _type)
	{
		if (_type == typeof(bool) && UIToggle.current != null) return UIToggle.current.value;
		if (_type == typeof(float) && UIProgressBar.current != null) return UIProgressBar.current.value;
		if (_type == typeof(string) && UIInput.current != null) return UIInput.current.value;
		if (_type == typeof(string) && UIPopupList.current != null) return UIPopupList.current.value;
		return _type.IsValueType ? Activator.CreateInstance(_type) : null;
	}

	/// <summary>Adds a callback to the list and returns its entry.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		var entry = new EventDelegate(callback);
		list.Add(entry);
		return entry;
	}

	/// <summary>Runs every entry of the list, in order.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (var entry in list.ToArray()) entry?.Execute();
	}

	/// <summary>Runs a widget's onChange with the widget's static current set to it, as NGUI does.</summary>
	internal static void Execute<T>(List<EventDelegate> list, ref T current, T widget)
	{
		var previous = current;
		current = widget;
		try { Execute(list); }
		finally { current = previous; }
	}
}
