/*
 * Exposes a seat's layout positions, reading each one live from its transform: AvatarPosition from
 * this object's local position, card positions from cardTransform.
 */
using UnityEngine;

public class UISpawnPoint : MonoBehaviour
{
	public RectTransform cardTransform;

	private Vector3 avatarPosition;
	public Vector3 AvatarPosition
	{
		get
		{
			return this.transform.localPosition;
		}
	}

	private Vector3 cardPosition;
	public Vector3 CardPosition
	{
		get
		{
			return this.cardTransform.position;
		}
	}

	private Vector3 cardLocalPosition;

	public Vector3 CardLocalPosition
	{
		get
		{
			return this.cardTransform.localPosition;
		}
	}
}
