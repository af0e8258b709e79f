/*
 * A landscape or portrait choice, and a contract for applying it to the screen.
 */
namespace CyroTro.Xamarin
{
    public enum SOLRITRAScreenOrientation
    {
        Landscape,
        Portrait
    }


    public interface IScreenOrientation
    {
        void SetOrientation(SOLRITRAScreenOrientation orientation);
    }
}
