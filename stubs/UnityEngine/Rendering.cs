// Stand-in for Unity's renderers (Renderer, SpriteRenderer): they hold their material, colour and order and draw nothing.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material sharedValue;
		[NonSerialized] Material ownValue;

		public int sortingOrder { get; set; }

		/// <summary>This renderer's own copy of its material, made when first asked for; a copy of the object starts from it and makes its own.</summary>
		public Material material
		{
			get
			{
				if (ownValue == null)
					sharedValue = ownValue = sharedValue != null ? new Material(sharedValue) : new Material();
				return ownValue;
			}
			set { sharedValue = ownValue = value; }
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Color color { get; set; } = Color.white;
	}
}
