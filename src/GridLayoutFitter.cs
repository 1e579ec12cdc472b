using UnityEngine;

using UnityEngine.UI;

public class GridLayoutFitter : MonoBehaviour {

	public GridLayoutGroup grid;
	public float relativeSpacing;
	public float cellRatio = 1;//1 -> Square : relation width/height
	public bool initializeOnStart = true;

	// Use this for initialization
	void Start () {
		if (initializeOnStart)
		{
			Init();
		}
	}

	void Init()
	{
		RectTransform rect = gameObject.GetComponent<RectTransform>();
		// A Flexible constraint has no count to divide by, so the grid is left unchanged.
		if (grid.constraint != GridLayoutGroup.Constraint.Flexible && rect != null)
		{
			bool depends_on_width = grid.constraint == GridLayoutGroup.Constraint.FixedColumnCount;
			int ncells = grid.constraintCount;

			float reference_dimension = (depends_on_width) ? rect.rect.width : rect.rect.height;
			// Example: width 300, relativeSpacing 0.1 and 3 columns give cells of 90 and spacing
			// of 10. 3×90 + 3×10 fills the 300.
			float cell_dimension = reference_dimension * (1 - relativeSpacing) / ncells;
			float spacing = (reference_dimension - cell_dimension * ncells) / ncells;

			GridLayoutGroup grid_layer = gameObject.GetComponent<GridLayoutGroup>();
			// The cell height is the width times cellRatio, so 1 gives square cells. With a fixed row
			// count cell_dimension is the height, and the width follows from it.
			grid_layer.cellSize = depends_on_width ? new Vector2(cell_dimension, cell_dimension * cellRatio) : new Vector2(cell_dimension / cellRatio, cell_dimension);
			grid_layer.spacing = new Vector2(spacing, spacing);
		}
	}
}
