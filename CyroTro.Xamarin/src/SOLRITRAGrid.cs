using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    /// <summary>
    /// Customização do Grid
    /// </summary>
    public class SOLRITRAGrid : Grid
    {
        #region Construtor

        /// <summary>
        /// Construtor
        /// </summary>
        public SOLRITRAGrid()
        {
        }

        #endregion
    }
}
