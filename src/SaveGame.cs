using System;

namespace DordeRa
{
    /// <summary>
    /// Serializable so it can be written as save data; the combos and timesRemaining arrays are
    /// indexed by level.
    /// </summary>
    [Serializable]
    public struct SaveGame
    {
        public string contType;
        public int lastLevelIndex;
        // The top combo for each level
        public int[] combos;
        // The completion time for each level
        public float[] timesRemaining;
    }
}
