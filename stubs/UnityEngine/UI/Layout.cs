// Stand-in for Unity's UI layout components (GridLayoutGroup, AspectRatioFitter): settings only, nothing is laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class GridLayoutGroup : UIBehaviour
	{
		public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

		public Constraint constraint { get; set; }
		public int constraintCount { get; set; } = 2;
		public Vector2 cellSize { get; set; } = new Vector2(100, 100);
		public Vector2 spacing { get; set; }
	}

	public class AspectRatioFitter : UIBehaviour
	{
		public enum AspectMode { None, WidthControlsHeight, HeightControlsWidth, FitInParent, EnvelopeParent }

		public AspectMode aspectMode { get; set; }
		public float aspectRatio { get; set; } = 1f;
	}
}
