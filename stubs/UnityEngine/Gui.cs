// Stand-in for Unity 4's GUI elements, immediate-mode GUI, rendering and sound components (not Unity):
// plain state, nothing drawn or heard; GUI calls record what a frame drew.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width, height;
		public Texture(string name, int width, int height) { this.name = name; this.width = width; this.height = height; }
	}

	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color> { ["_Color"] = Color.white };
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out Color c) ? c : new Color(0, 0, 0, 0); }
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		internal Material Clone() { var m = (Material)Copy(); m.colors = new Dictionary<string, Color>(colors); return m; }
	}

	public class Renderer : Component
	{
		/// <summary>
		/// A plain field here; in Unity, reading Renderer.material gives a copy of the shared
		/// material made for that renderer.
		/// </summary>
		public Material material = new Material();
	}

	public class AudioSource : Component
	{
		public float pitch = 1;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
	}

	public class Camera : Component
	{
		/// <summary>
		/// Returns the Camera of the first active object that has one, where Unity returns the
		/// enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Host.Objects)
					if (go.GetComponent<Camera>() is Camera c) return c;
				return null;
			}
		}
	}

	public abstract class GUIElement : Component
	{
		public abstract Rect ScreenRect();
		public bool HitTest(Vector3 screenPosition) { return ScreenRect().Contains(screenPosition); }
	}

	// Anchored upper left at its position; a character is 0.6 of the font size wide.
	public class GUIText : GUIElement
	{
		public string text = "";
		public int fontSize;
		public Material material = new Material();
		public override Rect ScreenRect()
		{
			float size = fontSize == 0 ? 16 : fontSize;
			Vector3 p = transform.position;
			return new Rect(p.x * Screen.width, p.y * Screen.height - size, 0.6f * size * text.Length, size);
		}
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Rect pixelInset;
		public override Rect ScreenRect()
		{
			Vector3 p = transform.position;
			return new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height);
		}
	}

	public enum TextAnchor { MiddleLeft }

	public class RectOffset
	{
		public int left, right, top;
	}

	public class GUIStyle
	{
		public int fontSize;
		public TextAnchor alignment;
		public RectOffset padding = new RectOffset();
	}

	public class GUISkin
	{
		public GUIStyle window = new GUIStyle(), label = new GUIStyle(), button = new GUIStyle();
	}

	// Immediate-mode GUI in GUI coordinates (origin top left). A Button is pressed when a touch began
	// this frame inside it; windows draw their contents relative to themselves.
	public static class GUI
	{
		public delegate void WindowFunction(int id);
		public class Drawn { public string kind, text; public Rect rect; public int fontSize; }

		internal static readonly List<Drawn> drawn = new List<Drawn>();
		static Vector2 origin;
		public static int depth { get; set; }

		static Rect Record(string kind, Rect r, string text, int fontSize)
		{
			var abs = new Rect(r.x + origin.x, r.y + origin.y, r.width, r.height);
			drawn.Add(new Drawn { kind = kind, text = text, rect = abs, fontSize = fontSize });
			return abs;
		}

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
		{
			Record("window", clientRect, text, style.fontSize);
			Vector2 outer = origin;
			origin = new Vector2(outer.x + clientRect.x, outer.y + clientRect.y);
			try { func(id); }
			finally { origin = outer; }
			return clientRect;
		}

		public static void Label(Rect position, string text, GUIStyle style) { Record("label", position, text, style.fontSize); }
		public static void Box(Rect position, Texture image) { Record("box", position, image.name, 0); }

		public static bool Button(Rect position, string text) { return Button(position, text, new GUIStyle()); }

		/// <summary>
		/// Unity reports a button click on release inside it rather than on the press.
		/// </summary>
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Rect r = Record("button", position, text, style.fontSize);
			foreach (Touch t in Input.touchList)
				if (t.began && r.Contains(new Vector2(t.position.x, Screen.height - t.position.y))) return true;
			return false;
		}
	}
}
