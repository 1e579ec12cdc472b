using UnityEngine;

/// <summary>
/// Static helpers for turning textures into sprites.
/// </summary>
public class ImageHelper : MonoBehaviour { // Class with image functions

	/// <summary>
	/// Convert a texture to sprite with pivot (0.5f, 0.5f)
	/// </summary>
	/// <returns>The sprite.</returns>
	/// <param name="texture">Source texture.</param>
	public static Sprite ConvertTexture2DToSprite(Texture2D texture) {
		//If the texture is null, return null
		if (texture == null) {
			// A null texture gives a null sprite rather than an exception.
			return null;
		}

		//Image dimension
		Rect rectangle = new Rect (0, 0, texture.width, texture.height);
		//Set pivot to middle
		Vector2 pivot = new Vector2(0.5f, 0.5f);
    
		//Create the sprite
		Sprite sprite = Sprite.Create(texture, rectangle, pivot);
		//Put the image's name to the sprite
		sprite.name = texture.name;

		return sprite;
	}

	/// <summary>
	/// Load a image from the specified path.
	/// </summary>
	/// <returns>The sprite from the resources folder.</returns>
	/// <param name="path">Path.</param>
	public static Sprite LoadSpriteFromResources(string path) {
		Sprite sprite = null;

		// The cast yields null when nothing is at the path or the asset is not a Texture2D. A null
		// sprite is then returned.
		Texture2D texture = Resources.Load(path) as Texture2D;

		if (texture != null) {
			sprite = ConvertTexture2DToSprite(texture);
		}

		return sprite;
	}
}
