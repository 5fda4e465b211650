namespace Game.UI
{
	/// <summary>
	/// The layers screens are shown on: the main screens, and the ones over them.
	/// </summary>
	public enum ScreenLayer
	{
		Main = 0,
		Option = 1
	}
}
