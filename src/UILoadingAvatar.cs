/*
 * Holds one player slot on a loading screen. The IsJoined setter shows or hides the avatar image
 * and the text container together. The other properties only store values or write straight into
 * the Image and Text references.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILoadingAvatar : MonoBehaviour
{
	private bool isJoined = false;
	private bool isHuman = false;

	private string uniqueUserName;

	public Image avatar;
	public Text nickname;
	public Text level;
	public GameObject textContainer;

	public bool IsJoined
	{
		get{ return this.isJoined; }

		set 
		{
			this.isJoined = value;

			if (this.isJoined)
			{
				this.ShowAvatar();
				this.ShowText();
			}
			else
			{
				this.HideAvatar();
				this.HideText();
			}
		}
	}

	public bool IsHuman
	{
		get{ return this.isHuman; }
		set{ this.isHuman = value; }
	}
		
	public string UniqueUserName
	{
		get{ return this.uniqueUserName; }
		set{ this.uniqueUserName = value; }
	}

	public Sprite Avatar
	{
		set{ this.avatar.sprite = value; }
	}

	public string Nickname
	{
		// Returns an empty string rather than failing when no nickname Text is assigned.
		get { return this.nickname != null ? this.nickname.text : string.Empty; }
		set { this.nickname.text = value; }
	}

	public string Level
	{
		set{ this.level.text = value; }
	}

	public void ShowAvatar()
	{
		this.avatar.gameObject.SetActive(true);
	}

	public void HideAvatar()
	{
		this.avatar.gameObject.SetActive(false);
	}

	public void ShowText()
	{
		this.textContainer.SetActive(true);
	}

	public void HideText()
	{
		this.textContainer.SetActive(false);
	}
}
