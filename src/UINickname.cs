using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Represents a label with the nickname of the player.
/// </summary>
public class UINickname : MonoBehaviour
{
	public Text nicknameText;

	/// <summary>
	/// 0 until SetNickname is called.
	/// </summary>
	private int id;

	/// <summary>
	/// The identifier associated to the nickname.
	/// </summary>
	/// <value>The identifier.</value>
	public int Id
	{
		get{ return this.id; }
	}

	/// <summary>
	/// Sets the nickname and the identifier.
	/// </summary>
	/// <param name="nickname">The nickname to use.</param>
	/// <param name="id">The identifier to use.</param>
	public void SetNickname(string nickname, int id)
	{
		this.nicknameText.text = nickname;
		this.id = id;
	}

	/// <summary>
	/// Gets the nickname.
	/// </summary>
	/// <returns>The nickname.</returns>
	public string GetNickname()
	{
		// Reads the label itself, so it also reflects text set directly on nicknameText.
		return this.nicknameText.text;
	}
}
