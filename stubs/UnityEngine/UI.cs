// Stand-in for Unity's UI (UnityEngine.UI): the components hold their values; nothing is drawn.
namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform { get { return transform as RectTransform; } }

		/// <summary>
		/// Does nothing in this stub, unlike Unity, which resizes the graphic to the pixel size of
		/// its sprite or texture.
		/// </summary>
		public void SetNativeSize()
		{
		}
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
	}

	public class RawImage : Graphic
	{
		public Texture texture { get; set; }
	}

	public class Text : Graphic
	{
		public string text { get; set; } = string.Empty;
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
	}

	public class Selectable : Behaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
	}

	public class Shadow : Behaviour
	{
		public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f);
	}

	public class Outline : Shadow
	{
	}

	public class CanvasScaler : Behaviour
	{
		public Vector2 referenceResolution { get; set; } = new Vector2(1920, 1080);
	}

	public class ScrollRect : Behaviour
	{
	}

	public class InputField : Selectable
	{
		public string text { get; set; } = string.Empty;
	}
}
