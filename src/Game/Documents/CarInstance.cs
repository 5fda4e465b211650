using System.Collections.Generic;

namespace Game.Documents
{
    /// <summary>
    /// A car the player owns: its class and the level of each upgrade, keyed BRAKES, ENGINE,
    /// TURBO, TRANSMISSION, WHEELS and NITRO.
    /// </summary>
    public class CarInstance
    {
        public CarClass CarClass;
        public Dictionary<string, int> UpgradesLevels = new Dictionary<string, int>();

        public CarInstance(CarClass carClass)
        {
            CarClass = carClass;
            foreach (string upgrade in new string[] { "BRAKES", "ENGINE", "TURBO", "TRANSMISSION", "WHEELS", "NITRO" })
            {
                UpgradesLevels.Add(upgrade, 0);
            }
        }

        public int CarClassId
        {
            get { return CarClass.ClassId; }
        }
    }
}
