namespace Game.Documents
{
    public class User
    {
        /// <summary>
        /// The tutorial step the player is in; NONE outside the tutorial.
        /// </summary>
        public enum TutorialStep
        {
            NONE
        }
    }
}
