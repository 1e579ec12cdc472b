// Stand-in for Unity's assets: sprites, textures, audio clips and text assets hold their name and
// bytes (the art is blank placeholders), materials their colour.
using System.Text;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		byte[] data = new byte[0];

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		internal Texture2D(string name, byte[] data) : this(2, 2)
		{
			this.name = name;
			this.data = data;
		}

		/// <summary>
		/// Unlike Unity, which decodes the image, resizes the texture and can return false, this
		/// stores the bytes as given, keeps width and height, and always returns true.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			this.data = data ?? new byte[0];
			return true;
		}

		public byte[] EncodeToPNG() { return (byte[])data.Clone(); }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
		}
	}

	public class AudioClip : Object { }

	public class TextAsset : Object
	{
		readonly byte[] data;

		internal TextAsset(string name, byte[] data)
		{
			this.name = name;
			this.data = data;
		}

		public string text { get { return Encoding.UTF8.GetString(data); } }

		public override string ToString() { return text; }
	}

	public class Material : Object
	{
		public Material() { }

		public Material(Material source)
		{
			color = source.color;
		}

		public Color color { get; set; } = Color.white;
	}
}
