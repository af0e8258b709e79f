using System;
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    /// <summary>
    /// Seta uma imagem com Click
    /// </summary>
    public class SOLRITRAImage : Image
    {
        /// <summary>
        /// Armazena a ID da imagem
        /// </summary>
        public int Id { get; set; }

        #region Eventos

        /// <summary>
        /// Evento para chocar o click do botão
        /// </summary>
        public event EventHandler Clicked
        {
            // Subscribing attaches a TapGestureRecognizer, so the image ignores taps until a
            // Clicked handler exists.
            add
            {
                _clicked += value;
                AddEventTapped();
            }

            remove
            {
                _clicked -= value;
                if (_clicked == null)
                    RemoveEventTapped();
            }
        }
        private event EventHandler _clicked;
        private TapGestureRecognizer _tapRecognizer;

        #endregion

        #region Construtor
        public SOLRITRAImage()
        {
        }
        #endregion

        #region Métodos

        /// <summary>
        /// Adiciona o evento Tapped na Imagem
        /// </summary>
        protected void AddEventTapped()
        {
            if (_tapRecognizer != null)
                return;
            var myTapGestureRecognizer = new TapGestureRecognizer();
            myTapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;
            this.GestureRecognizers.Add(myTapGestureRecognizer);
            _tapRecognizer = myTapGestureRecognizer;
        }

        /// <summary>
        /// Remove o evento Tapped na Imagem
        /// </summary>
        protected void RemoveEventTapped()
        {
            if (_tapRecognizer == null)
                return;
            _tapRecognizer.Tapped -= TapGestureRecognizer_Tapped;
            GestureRecognizers.Remove(_tapRecognizer);
            _tapRecognizer = null;
        }

        /// <summary>
        /// Faz a animação no botão, recebendo nulo e não faz a animação chama o delegate caso exista
        /// </summary>
        /// <param name="sender">Controle que chamou o evento</param>
        /// <param name="e">Argumentos do evento</param>
        protected async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // IsAnimate is a static flag also used by SOLRITRAListView. While any tap animation runs,
            // further taps on either control are dropped, not queued.
            if (_clicked != null && !SOLRITRAAnimateButton.IsAnimate)
            {
                SOLRITRAAnimateButton.IsAnimate = true;

                try
                {
                    await SOLRITRAAnimateButton.Execute<SOLRITRAImage>(this);
                    // Handlers run only after the animation finishes.
                    _clicked.Invoke(this, e);
                }
                finally
                {
                    // Reset in finally so that an exception from the animation or a handler cannot
                    // leave every later tap blocked.
                    SOLRITRAAnimateButton.IsAnimate = false;
                }
            }
        }
        #endregion
    }
}
