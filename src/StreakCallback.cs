namespace DordeRa
{
    /// <summary>
    /// Used by EnviromodManager to add to the ball manager's streak count
    /// </summary>
    /// <param name="increment">The number of streaks it's changed by</param>
    public delegate void StreakCallback(int increment);
}
