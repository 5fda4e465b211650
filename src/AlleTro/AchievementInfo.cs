namespace AlleTro
{
	/// <summary>
	/// One achievement of the player, as OnAchievementsLoaded lists them.
	/// </summary>
	public class AchievementInfo
	{
	}
}
