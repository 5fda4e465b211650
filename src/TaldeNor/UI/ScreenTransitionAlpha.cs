namespace TaldeNor.UI
{
    /// <summary>
    /// Fades the screen in from transparent, or out to transparent.
    /// </summary>
    public class ScreenTransitionAlpha : ScreenTransition
    {
        public override void Apply(ScreenController screen, float progress, bool isTransitionIn)
        {
            screen.Alpha = isTransitionIn ? progress : 1f - progress;
        }
    }
}
