// Stand-in for Unity's UI graphics (Graphic, MaskableGraphic, Text, Image): they hold what they would show and draw nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		Color colorValue = Color.white;

		public virtual Color color
		{
			get { return colorValue; }
			set { colorValue = value; }
		}
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		string textValue = "";

		public virtual string text
		{
			get { return textValue; }
			set { textValue = value ?? ""; }
		}
	}

	public class Image : MaskableGraphic
	{
		float fillAmountValue = 1f;

		public Sprite sprite { get; set; }

		/// <summary>How much of the image is shown, from 0 to 1.</summary>
		public float fillAmount
		{
			get { return fillAmountValue; }
			set { fillAmountValue = Mathf.Clamp01(value); }
		}
	}
}
