namespace DordeRa
{
    /// <summary>
    /// Used by StrumStreakMulti to updating the color of the multiplier
    /// </summary>
    /// <param name="increment">The number of streaks it's changed by</param>
    public delegate void StreakCallback(int increment);
}
