// Stand-in for the engine (Unity): members that the items scripts use.
using System;

namespace UnityEngine
{
	public partial class Camera
	{
		public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
	}

	public partial class Material
	{
		public void SetTexture(int nameID, Texture t) { props[nameID.ToString()] = t; }
	}

	public partial struct Rect
	{
		public Vector2 min { get { return new Vector2(xMin, yMin); } set { xMin = value.x; yMin = value.y; } }
		public Vector2 max { get { return new Vector2(xMax, yMax); } set { xMax = value.x; yMax = value.y; } }
	}

	public partial class GUIText
	{
		// The screen rectangle the text covers: placed at the object's viewport position plus pixelOffset,
		// as many lines high as the text has, each line fontSize (16 when unset) times lineSpacing,
		// and half a font size wide for each character of the longest line; anchored as `anchor` says.
		public Rect GetScreenRect()
		{
			string[] lines = (text ?? "").Split('\n');
			int longest = 0;
			foreach (string line in lines) longest = Math.Max(longest, line.Length);
			float size = fontSize > 0 ? fontSize : 16;
			float width = longest * size * 0.5f;
			float height = lines.Length * size * lineSpacing;
			float x = transform.position.x * Screen.width + pixelOffset.x;
			float y = transform.position.y * Screen.height + pixelOffset.y;
			switch (anchor)
			{
				case TextAnchor.UpperCenter: case TextAnchor.MiddleCenter: case TextAnchor.LowerCenter: x -= width / 2; break;
				case TextAnchor.UpperRight: case TextAnchor.MiddleRight: case TextAnchor.LowerRight: x -= width; break;
			}
			switch (anchor)
			{
				case TextAnchor.UpperLeft: case TextAnchor.UpperCenter: case TextAnchor.UpperRight: y -= height; break;
				case TextAnchor.MiddleLeft: case TextAnchor.MiddleCenter: case TextAnchor.MiddleRight: y -= height / 2; break;
			}
			return new Rect(x, y, width, height);
		}
	}

	public static partial class GUI
	{
		public static string TextArea(Rect r, string text, int maxLength)
		{
			string s = TextArea(r, text);
			return s != null && maxLength >= 0 && s.Length > maxLength ? s.Substring(0, maxLength) : s;
		}
	}
}
