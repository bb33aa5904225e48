// Stand-in for NGUI (the UI library), written from the game's callers: UILabel, a widget showing a
// text (NGUI colour tags such as [ff0000] and [-] are kept as written).
using System;
using UnityEngine;

public class UILabel : UIWidget
{
	/// <summary>Nominal size of one character, in pixels, used to size a label to its text.</summary>
	const int kCHAR_SIZE = 20;

	[SerializeField] string m_Text = "";

	public string text { get => m_Text; set => m_Text = value ?? ""; }

	/// <summary>Takes the size of its text: the longest line by the line count, in nominal characters.</summary>
	public override void MakePixelPerfect()
	{
		string[] lines = m_Text.Split('\n');
		int longest = 0;
		foreach (var line in lines) longest = Math.Max(longest, line.Length);
		SetDimensions(Math.Max(1, longest) * kCHAR_SIZE, lines.Length * kCHAR_SIZE);
	}
}
