using CyroTro.Xamarin;

namespace CRMMobile
{
    /// <summary>
    /// Classe responsável por definir propriedades utilizadas no contexto da aplicação
    /// </summary>
    public class ContextCrmMobile : SOLRITRAContext
    {
        /// <summary>
        /// Settings and user of the signed-in session, filled by LoginManager on success.
        /// </summary>
        public ParametrosAplicacao parametros { get; set; }
        public User UserObj { get; set; }

        public ContextCrmMobile()
		{

		}

	}
}
