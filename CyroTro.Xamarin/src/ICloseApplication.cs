/*
 * A contract with a single parameterless method for closing the app.
 */
namespace CyroTro.Xamarin
{
    public interface ICloseApplication
    {
        void CloseApp();
    }
}
