namespace DordeRa
{
    /// <summary>
    /// Called on a strum to launch a ball
    /// </summary>
    /// <param name="strumUp">True if the strum input was up</param>
    /// <returns>
    /// True if a ball was launched
    /// </returns>
    public delegate bool BallLaunchEventHandler(bool strumUp);
}
