namespace Game.UI
{
	/// <summary>
	/// Names of the sounds the screens play through AudioManager.
	/// </summary>
	public static class Sounds
	{
		public const string AudioLoopMotor = "LoopMotor";
		public const string AudioResultPointsLoop = "ResultPointsLoop";
	}
}
