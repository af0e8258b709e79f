/*
 * Shows an "about" list of grouped name/value rows covering the app version, the device's
 * platform, version and model, the network connection and the battery. Each time the page appears,
 * the list is rebuilt into a new collection and bound to listAboutApp. The four groups are created
 * and bound first, and their rows are filled in afterwards on the same group objects.
 */
using CyroTro.Xamarin;
using CyroTro.Xamarin.Controls;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRMMobile.Views.Configuracoes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutAppPage : SOLRITRAContentPage
    {
        public AboutAppPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The list is rebuilt on every appearance, not once in the constructor, so connection and
        /// battery values reflect the state at the moment the page is shown again.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            SetListAbout();
        }
        /// <summary>
        /// Replaces the previous ItemsSource with a fresh collection instead of appending to it, so
        /// repeated appearances do not duplicate groups.
        /// </summary>
        void SetListAbout()
        {
            ObservableCollectionFast<GrupoNomeValorItem> _listAbout = new ObservableCollectionFast<GrupoNomeValorItem>();

            GrupoNomeValorItem Item_Aplicativo = new GrupoNomeValorItem()
            {
                NomeGrupo = CRMMobile.Resx.AppResource.CrmLabelAplicativo
            };
            GrupoNomeValorItem Item_Dispositivo = new GrupoNomeValorItem()
            {
                NomeGrupo = CRMMobile.Resx.AppResource.CrmLabelDispositivo
            };
            GrupoNomeValorItem Item_Rede = new GrupoNomeValorItem()
            {
                NomeGrupo = CRMMobile.Resx.AppResource.CrmLabelConexaoRede
            };
            GrupoNomeValorItem Item_Bateria = new GrupoNomeValorItem()
            {
                NomeGrupo = CRMMobile.Resx.AppResource.CrmLabelBateria
            };

            // The order of these Add calls is the order the groups are displayed: application,
            // device, network, battery.
            _listAbout.Add(Item_Aplicativo);
            _listAbout.Add(Item_Dispositivo);
            _listAbout.Add(Item_Rede);
            _listAbout.Add(Item_Bateria);

            // Binding happens before any rows exist, and the rows added below go into the very
            // group instances held by the bound collection.
            listAboutApp.ItemsSource = _listAbout;

            /*Aplicativo*/
            Item_Aplicativo.Add(new NomeValorItem()
            {
                Nome = CRMMobile.Resx.AppResource.CrmLabelVersaoAplicativo,
                Valor = AppCRMMobile.GetVersionFull()
            });

            /*Dispositivo*/
            var deviceInfo = SOLRITRADevice.GetDeviceInfo();
            // The single deviceInfo fetched above supplies all three device rows.
            Item_Dispositivo.Add(new NomeValorItem()
            {
                Nome = CRMMobile.Resx.AppResource.CrmLabelPlataforma,
                Valor = deviceInfo.Platform.ToString()
            });
            Item_Dispositivo.Add(new NomeValorItem()
            {
                Nome = CRMMobile.Resx.AppResource.CrmLabelVersaoPlataforma,
                Valor = deviceInfo.Version
            });
            Item_Dispositivo.Add(new NomeValorItem()
            {
                Nome = CRMMobile.Resx.AppResource.CrmLabelModeloDispositivo,
                Valor = deviceInfo.Model
            });

            /*Rede*/
            bool conectado = SOLRITRAConnection.IsConnected();
            // The connected row is always present, showing the localized yes or no text.
            Item_Rede.Add(new NomeValorItem()
            {
                Nome = CRMMobile.Resx.AppResource.CrmLabelConectado,
                Valor = conectado ? CRMMobile.Resx.AppResource.CrmLabelSim : CRMMobile.Resx.AppResource.CrmLabelNao
            });
            // The connection-type row is considered only when a connection was reported.
            if (conectado)
            {
                // With descriptions A and B, the joined text is "A, B". With no descriptions it is
                // an empty string.
                string tipoConexao = string.Join(", ", SOLRITRAConnection.GetConnectionTypesDescription());
                // An empty join has length 0, so the row is skipped rather than shown with a blank
                // value.
                if (tipoConexao.Length > 0)
                {
                    Item_Rede.Add(new NomeValorItem()
                    {
                        Nome = CRMMobile.Resx.AppResource.CrmLabelTipoConexao,
                        Valor = tipoConexao
                    });
                }
            }

            /*Bateria*/
            Item_Bateria.Add(new NomeValorItem()
            {
                Nome = CRMMobile.Resx.AppResource.CrmLabelStatusBateria,
                Valor = SOLRITRABattery.GetBatteryStatusDescription()
            });
            // Both battery rows are added unconditionally, with their text taken directly from the
            // SOLRITRABattery descriptions.
            Item_Bateria.Add(new NomeValorItem()
            {
                Nome = CRMMobile.Resx.AppResource.CrmLabelEnergiaBateria,
                Valor = SOLRITRABattery.GetBatteryEnergyDescription()
            });
        }
    }
}
