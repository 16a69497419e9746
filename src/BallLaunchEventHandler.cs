namespace DordeRa
{
    /// <summary>
    /// A call back function for firing enviromods
    /// </summary>
    /// <param name="strumUp">True if the strum input was up</param>
    /// <returns>
    /// True if the firing enviromod is not ready to fire
    /// </returns>
    public delegate bool BallLaunchEventHandler(bool strumUp);
}
