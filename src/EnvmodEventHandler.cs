namespace DordeRa
{
    /// <summary>
    /// Handler for Enviromods
    /// </summary>
    /// <param name="colors">The color of the enviromod type</param>
    public delegate void EnvmodEventHandler(Enviromod.EnvModColor[] colors);
}
