// Replacement for the outside script Label.FancyLabel: draws dialog text carrying inline font and colour markers as GUI.Label runs.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Label
{
	class Piece { public string text; public Font font; public Color color; public bool joined; }
	class Run { public string text; public Font font; public Color color; public float x, width; }

	// Markers: #! bold, #i italic, #n normal, #x back to the given colour, #RRGGBBAA a colour.
	public static void FancyLabel(Rect rect, string text, Font normalFont, Font boldFont, Font italicFont, TextAlignment alignment, Color colour)
	{
		var pieces = Parse(text ?? "", normalFont, boldFont, italicFont, colour);
		var lines = new List<List<Run>> { new List<Run>() };
		float x = 0;
		for (int k = 0; k < pieces.Count; k++)
		{
			Piece p = pieces[k];
			if (p.text == "\n") { lines.Add(new List<Run>()); x = 0; continue; }
			if (p.text == " " && x == 0) continue;
			if (p.text != " " && !p.joined && x > 0)
			{
				float word = 0;
				for (int j = k; j < pieces.Count && (j == k || pieces[j].joined); j++) word += Width(pieces[j]);
				if (x + word > rect.width)
				{
					TrimEnd(lines[lines.Count - 1]);
					lines.Add(new List<Run>());
					x = 0;
				}
			}
			var line = lines[lines.Count - 1];
			float w = Width(p);
			Run last = line.Count > 0 ? line[line.Count - 1] : null;
			if (last != null && last.font == p.font && last.color == p.color) { last.text += p.text; last.width += w; }
			else line.Add(new Run { text = p.text, font = p.font, color = p.color, x = x, width = w });
			x += w;
		}

		float lineHeight = Style(normalFont, colour).CalcSize(new GUIContent("A")).y;
		for (int i = 0; i < lines.Count; i++)
		{
			var line = lines[i];
			TrimEnd(line);
			if (line.Count == 0) continue;
			Run end = line[line.Count - 1];
			float free = rect.width - (end.x + end.width);
			float offset = alignment == TextAlignment.Center ? free / 2 : alignment == TextAlignment.Right ? free : 0;
			foreach (Run r in line)
				if (r.text.Trim().Length > 0)
					GUI.Label(new Rect(rect.x + offset + r.x, rect.y + i * lineHeight, r.width, lineHeight), r.text, Style(r.font, r.color));
		}
	}

	static List<Piece> Parse(string text, Font normalFont, Font boldFont, Font italicFont, Color colour)
	{
		var pieces = new List<Piece>();
		Font font = normalFont;
		Color color = colour;
		bool inWord = false;
		int i = 0;
		while (i < text.Length)
		{
			char c = text[i];
			if (IsMarker(text, i) && "!inx".IndexOf(text[i + 1]) >= 0)
			{
				char m = text[i + 1];
				if (m == 'x') color = colour;
				else font = m == '!' ? boldFont : m == 'i' ? italicFont : normalFont;
				i += 2;
				continue;
			}
			if (IsMarker(text, i))
			{
				uint v;
				if (uint.TryParse(text.Substring(i + 1, 8), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v))
					color = new Color((v >> 24) / 255f, (v >> 16 & 255) / 255f, (v >> 8 & 255) / 255f, (v & 255) / 255f);
				i += 9;
				continue;
			}
			if (c == ' ' || c == '\n')
			{
				pieces.Add(new Piece { text = c.ToString(), font = font, color = color });
				inWord = false;
				i++;
				continue;
			}
			int start = i;
			while (i < text.Length && text[i] != ' ' && text[i] != '\n' && !IsMarker(text, i)) i++;
			pieces.Add(new Piece { text = text.Substring(start, i - start), font = font, color = color, joined = inWord });
			inWord = true;
		}
		return pieces;
	}

	static bool IsMarker(string text, int i)
	{
		if (text[i] != '#' || i + 1 >= text.Length) return false;
		if ("!inx".IndexOf(text[i + 1]) >= 0) return true;
		if (i + 9 > text.Length) return false;
		for (int j = i + 1; j < i + 9; j++) if (!char.IsAsciiLetterOrDigit(text[j])) return false;
		return true;
	}

	static void TrimEnd(List<Run> line)
	{
		while (line.Count > 0)
		{
			Run r = line[line.Count - 1];
			string t = r.text.TrimEnd(' ');
			if (t.Length > 0) { if (t != r.text) { r.text = t; r.width = Style(r.font, r.color).CalcSize(new GUIContent(t)).x; } return; }
			line.RemoveAt(line.Count - 1);
		}
	}

	static float Width(Piece p) { return Style(p.font, p.color).CalcSize(new GUIContent(p.text)).x; }

	static GUIStyle Style(Font font, Color color)
	{
		var style = new GUIStyle { font = font, wordWrap = false };
		style.normal.textColor = color;
		return style;
	}
}
