// Stand-in for TextMeshPro's 3D text: holds its text, colour and size, and measures its bounds from
// the text (0.1 x fontSize wide a character, 0.2 x fontSize high), centred on the text's position as
// the Middle anchor places it. Nothing draws.
using UnityEngine;

namespace TMPro
{
	public enum TextContainerAnchors { Middle }

	public class TextContainer
	{
		public TextContainerAnchors anchorPosition { get; set; } = TextContainerAnchors.Middle;
	}

	public class TextMeshPro : Renderer
	{
		private string content = string.Empty;
		private float size = 5f;
		private bool meshDirty = true;
		private Bounds meshBounds;

		public string text { get => content; set { content = value ?? string.Empty; meshDirty = true; } }
		public float fontSize { get => size; set { size = value; meshDirty = true; } }
		public Color color { get; set; } = Color.white;
		public TextContainer textContainer { get; } = new TextContainer();

		/// <summary>The text's box in its own space.</summary>
		public new Bounds bounds { get { if (meshDirty) ForceMeshUpdate(); return meshBounds; } }

		protected override Bounds LocalBounds => bounds;

		/// <summary>Lays the text out again and measures it.</summary>
		public void ForceMeshUpdate()
		{
			float width = content.Length == 0 ? 0f : 0.1f * size * content.Length, height = content.Length == 0 ? 0f : 0.2f * size;
			meshBounds = new Bounds(Vector3.zero, new Vector3(width, height, 0f));
			meshDirty = false;
		}
	}
}
