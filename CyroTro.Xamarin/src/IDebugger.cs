/*
 * A contract for writing message lines, with a separate method for error messages.
 */
namespace CyroTro.Xamarin
{
    public interface IDebugger
    {
        void WriteLine(string message);
        void WriteLineError(string message);
    }
}
