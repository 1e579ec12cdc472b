namespace Tag.Delegates
{
	/// <summary>
	/// The free-coin offers a UIShopItem can show.
	/// </summary>
	public enum ShopItemType
	{
		rewardedVideo,
		shareOnFacebook,
		inviteFriend
	}
}
