using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Represents an entry in the list of players of the leaderboard.
/// </summary>
public class UILeaderboardListItem : MonoBehaviour
{
	/// <summary>
	/// The color to use when the item represents the local player.
	/// </summary>
	public Color highlighted;

	/// <summary>
	/// The field that will contain the position of the player.
	/// </summary>
	public Text positionField;

	/// <summary>
	/// The field that will contain the name of the player.
	/// </summary>
	public Text nameField;

	/// <summary>
	/// The field that will contain the value associated to the player.
	/// </summary>
	public Text valueField;

	/// <summary>
	/// Initializes this UI element.
	/// </summary>
	/// <param name="isLocalPlayer">If set to <c>true</c> the name of the player is highlighted.</param>
	/// <param name="position">The position in the list.</param>
	/// <param name="name">The name of the player in the database.</param>
	/// <param name="value">The value associated to the player.</param>
	public void Init(bool isLocalPlayer, int position, string name, int value)
	{
		// Only the local player's row is recolored. Other rows keep whatever colors the Text
		// fields already have.
		if (isLocalPlayer)
		{
			this.positionField.color = this.highlighted;
			this.nameField.color = this.highlighted;
			this.valueField.color = this.highlighted;
		}

		// The position is shown exactly as passed, with no offset added.
		this.positionField.text = position.ToString();
		this.nameField.text = name;
		this.valueField.text = value.ToString();
	}
}
