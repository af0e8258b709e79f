using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    /// <summary>
    /// Customização do Entry
    /// </summary>
    public class SOLRITRAEntry : Entry
    {
        #region Propriedades e Atributos

        /// <summary>
        /// Tamanho máximo do campo
        /// </summary>
        public int MaxLength { get; set; } = 0;

        #endregion

        #region Construtor

        /// <summary>
        /// Construtor
        /// </summary>
        public SOLRITRAEntry()
        {
            //Deixa o campo sem autocompletar
            Keyboard = Keyboard.Create(KeyboardFlags.None);
            //Evento para controlar a quantide de caracters
            TextChanged += SOLRITRAEntry_TextChanged;
        }

        /// <summary>
        /// Recebe a informação caso exista MaxLenght, para controlar o tamanho máximo do campo
        /// </summary>
        /// <param name="sender"> Componente</param>
        /// <param name="e">Argumentos do evento</param>
        private void SOLRITRAEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (SOLRITRAEntry)sender;

            // Only a positive MaxLength limits the text. The default of zero, or any negative
            // value, leaves it unbounded. An over-long edit is rejected whole and the previous
            // text is restored; it is not truncated.
            if (!string.IsNullOrEmpty(entry.Text) && entry.Text.Length > MaxLength && MaxLength > 0)
            {
                // The handler is detached while Text is restored so that the restore does not
                // re-enter this method.
                entry.TextChanged -= SOLRITRAEntry_TextChanged;
                entry.Text = e.OldTextValue;
                entry.TextChanged += SOLRITRAEntry_TextChanged;
            }

        }

        #endregion
    }

}
