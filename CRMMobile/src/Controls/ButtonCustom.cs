namespace CRMMobile.Controls
{
    /// <summary>
    /// Empty subclass that gives SOLRITRAButton its own type.
    /// </summary>
    public class ButtonCustom : CyroTro.Xamarin.SOLRITRAButton
    {
    }
}
