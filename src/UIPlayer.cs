/*
 * Base view for a player seat, linking an APlayer to its avatar widget and turn timer. InitPlayer
 * copies the player's avatar, name, id and level, then resets results and the timer. It also
 * caches the spawn point's card positions and this transform's local position and scale as they
 * are at that moment. StartTimer selects the avatar, and when the timer raises onTimerFinishes,
 * TimerHasFinished resets the timer and unselects the avatar.
 */
using UnityEngine;

public class UIPlayer : MonoBehaviour
{
	public UITimer timer;

	public UIAvatarController avatar;

	private Vector3 cardSpawnPoint;
	public Vector3 CardSpawnPoint
	{ 
		get { return this.cardSpawnPoint; } 
	}

	private APlayer player;

	private Vector3 cardLocalSpawnPoint;
	public Vector3 CardLocalSpawnPoint
	{ 
		get { return this.cardLocalSpawnPoint; } 
	}

	public APlayer Player 
	{ 
		get { return this.player; } 
		// Assigning a player also refreshes the avatar, including the score, through UpdateAvatar.
		set 
		{ 
			this.player = value; 
			this.UpdateAvatar(this.player);
		} 
	}

	private Vector3 position;
	public Vector3 Position 
	{ 
		get { return this.position; } 
	}

	private Vector3 scale;
	public Vector3 Scale 
	{ 
		get { return this.scale; } 
	}

	void OnEnable()
	{
		this.timer.onTimerFinishes += this.TimerHasFinished;
	}

	void OnDisable()
	{
		this.timer.onTimerFinishes -= this.TimerHasFinished;
	}

	public virtual void InitPlayer(APlayer player, UISpawnPoint spawnPoint)
	{
		this.player = player;
		if (player != null)
		{
			this.avatar.Avatar = player.Avatar;
			player.InitNickName ();
			this.avatar.Name = player.Nickname;
			this.avatar.Id = player.CustomId;
			this.avatar.Lvl = player.Level;
		}

		// Runs even when player is null, so the seat is cleared either way; spawnPoint, however,
		// must be set.
		this.avatar.ResetResults();
		this.timer.Reset();

		this.cardSpawnPoint = spawnPoint.CardPosition;
		this.cardLocalSpawnPoint = spawnPoint.CardLocalPosition;

		position = this.transform.localPosition;
		scale = this.transform.localScale;
	}

	public void Highlight(bool activate)
	{
		// Nothing for now
	}

	public void StartTimer()
	{
		this.timer.Play();
		this.avatar.selection();
	}

	public void TimerHasFinished()
	{
		this.timer.Reset();
		this.avatar.unselect();
	}

	public bool Equal(APlayer player)
	{
		return this.player == player;
	}

	public void ResetResults()
	{
		this.avatar.ResetResults();
	}

	public void UpdateAvatar(APlayer player)
	{
		this.player = player;

		if (player != null)
		{
			this.avatar.Name = player.Nickname;
			this.avatar.Id = player.CustomId;
			this.avatar.Lvl = player.Level;
			this.avatar.Points = player.Score;
		}
	}
}
