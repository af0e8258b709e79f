using CRMMobile.Resx;
using CyroTro.Xamarin;

namespace CRMMobile
{
    /// <summary>
    /// QR-code reader screen used in the configuration flow; it holds the settings manager it
    /// receives.
    /// </summary>
    public class ConfigQRCodePage : RMSQRCodePage
    {
        ParamsManager paramsManager { get; set; }

        /// <summary>
        /// Tela de leitura de QRCode
        /// </summary>
        /// <param name="pparamsManager">Gerenciador dos parâmetros da aplicação</param>
        public ConfigQRCodePage(ParamsManager pparamsManager) : base ()
        {
            Title = Resx.AppResource.textLeitorQRCode;
            this.paramsManager = pparamsManager;
        }
    }
}
