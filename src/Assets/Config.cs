/*
 * Holds shared tuning values and game-wide state: wrap-around bounds used by Border, per-type caps
 * on live loot, and the live count per loot type that Generator raises and Loot.Dispose lowers.
 */
using System.Collections.Generic;

namespace Assets
{
    class Config
    {
        public static float WavenessMax = 3;

        public static float WavenessDecr = 0.1f;

        public static float InitialSpeed = 6;

        public static float Left = -30;

        public static float Right = 30;

        public static float Up = 30;

        public static float Down = -30;

        /// <summary>
        /// Stone has no entry, so Generator puts no global cap on it.
        /// </summary>
        public static Dictionary<LootType, int> GlobalMaxCount = new Dictionary<LootType, int>()
        {
            {LootType.Help, 4},
            {LootType.Wave, 5}
        };
    }

    class DataManager
    {
        public static Main Main;
        public static bool Start = true;

        static DataManager()
        {
            Init();
        }

        public static void Init()
        {
            // Stops before the All sentinel, giving each real loot type a zero entry so later
            // lookups by type find a key.
            for (int i = 0; i < (int) LootType.All; i++)
            {
                GlobalCount[(LootType) i] = 0;
            }
        }

        public static readonly Dictionary<LootType, int> GlobalCount = new Dictionary<LootType, int>();
    }
}
