/*
 * Builds the home master-detail shell, with the menu as master and one navigation page around an
 * AtendimentoBasePage as detail. When a notification model is given, it asks that page to load the
 * ticket named in the notification.
 */
using CRMMobile.Models;
using CyroTro.Xamarin;
using Xamarin.Forms;

namespace CRMMobile.Views.Home
{
	public class MasterPage : SOLRITRAMasterDetailPage
	{
		public AtendimentoBasePage BasePage{ get; set; }

		public MasterPage(UserNotifyModel notifyModel)
		{
			MasterBehavior = MasterBehavior.SplitOnLandscape;
			Master = new MenuPage(this) ;

			BasePage = new AtendimentoBasePage();

			// On Android the detail is assigned through the main-thread queue, so it may be set
			// after the constructor returns. BasePage is created beforehand, so the notification
			// load below still has a page to call.
			if (Device.RuntimePlatform == "Android") {
				Device.BeginInvokeOnMainThread (() => {
					Detail = new SOLRITRANavigationPage (BasePage);
				});
			}
			else{
				Detail = new SOLRITRANavigationPage (BasePage);
			}


			// With a null model the detail page opens without loading any ticket.
			if(notifyModel != null)
			{
				CarregarAtendimentoAposNotificacao(notifyModel);
			}
		}

		public void CarregarAtendimentoAposNotificacao(UserNotifyModel notifyModel)
		{
			BasePage.ReadTarefa(-1,
								new AtendimentoBaseModel
								{
									CompanyId = notifyModel.CompanyId,
									LocationId = notifyModel.LocationId,
									TicketId = notifyModel.TicketId
								},
								notifyModel.NotificationId);
		}
	}
}
