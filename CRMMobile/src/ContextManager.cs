using CyroTro.Xamarin;

namespace CRMMobile
{
	/// <summary>
	/// Classe responsável por definir o GenericManager usado na aplicação
	/// </summary>
	public class ContextManager : SOLRITRAContextManager<ContextCrmMobile>
	{
		/// <summary>
		/// Binds the shared context manager to ContextCrmMobile.
		/// </summary>
		public ContextManager ()
		{
		}
	}
}
