// Stand-in for NGUI (the UI library), written from the game's callers: UIWidgetContainer, the base
// of the controls, and UIGrid, which lays its active children out in cells in name order.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour { }

public class UIGrid : UIWidgetContainer
{
	[SerializeField] float m_CellWidth = 100f;
	[SerializeField] float m_CellHeight = 100f;
	[SerializeField] int m_MaxPerLine;

	public float cellWidth { get => m_CellWidth; set => m_CellWidth = value; }
	public float cellHeight { get => m_CellHeight; set => m_CellHeight = value; }
	/// <summary>Cells in a row before the next row starts below; 0 keeps one row.</summary>
	public int maxPerLine { get => m_MaxPerLine; set => m_MaxPerLine = value; }

	/// <summary>Places the active children left to right (and rows downwards), sorted by name.</summary>
	public void Reposition()
	{
		var children = new List<Transform>();
		foreach (Transform child in transform) if (child.gameObject.activeSelf) children.Add(child);
		children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		for (int i = 0; i < children.Count; i++)
		{
			int x = m_MaxPerLine > 0 ? i % m_MaxPerLine : i;
			int y = m_MaxPerLine > 0 ? i / m_MaxPerLine : 0;
			children[i].localPosition = new Vector3(x * m_CellWidth, -y * m_CellHeight, children[i].localPosition.z);
		}
	}
}
