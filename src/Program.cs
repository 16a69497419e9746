namespace DordeRa
{
    /// <summary>
    /// The main class.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // The using block makes sure the game is disposed when Run returns.
            using (DordeRaGame game = new DordeRaGame())
            {
                game.Run();
            }
        }
    }
}
