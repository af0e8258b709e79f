/*
 * Both methods have empty bodies, so every message written through this class is discarded.
 */
namespace CyroTro.Xamarin
{
    public class SOLRITRADebug
    {
        public static void WriteLine(string message)
        {
        }

        public static void WriteLineError(string message)
        {
        }
    }
}
