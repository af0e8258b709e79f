/*
 * A mutable send result holding return text, error text and a success flag, each a property over a
 * private field. The default constructor leaves both strings null and the flag false.
 */
namespace CyroTro.Xamarin
{
    public class SendMessageResult
    {
        private string _mensagemRetorno;
        private string _mensagemErro;
        private bool _executadoSucesso;

        public string MensagemRetorno
        {
            get => _mensagemRetorno;
            set => _mensagemRetorno = value;
        }

        public string MensagemErro 
        {
            get => _mensagemErro;
            set => _mensagemErro = value;
        }

        public bool ExecutadoSucesso
        {
            get => _executadoSucesso;
            set => _executadoSucesso = value;
        }

        #region construtores
        public SendMessageResult()
        {

        }
        #endregion
    }
}
