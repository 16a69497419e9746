/*
 * Two alert kinds: one for saving and one for loading.
 */
namespace DordeRa
{
    public enum AlertStates
    {
        Save,
        Load
    }
}
