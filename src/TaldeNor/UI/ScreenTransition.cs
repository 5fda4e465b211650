namespace TaldeNor.UI
{
    /// <summary>
    /// How a screen comes in or goes out; Apply is given the progress, from 0 to 1.
    /// </summary>
    public abstract class ScreenTransition
    {
        public abstract void Apply(ScreenController screen, float progress, bool isTransitionIn);
    }
}
