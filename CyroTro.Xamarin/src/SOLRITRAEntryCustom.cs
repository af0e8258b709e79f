using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    /// <summary>
    /// Customização do Entry do Xamarin.Forms
    /// Entry com bindable (GeneralColor) que é utilizado para esconder a linha de baixo do ios e altera a cor de fundo do entry
    /// </summary>
    public class SOLRITRAEntryCustom : Entry
    {
        #region Propriedades e Atributos

        /// <summary>
        /// Propriedade bindable para receber a Cor de Bakground (BackgroundColor)
        /// </summary>
        public static readonly BindableProperty GeneralColorProperty = BindableProperty.Create(propertyName: nameof(GeneralColor),
            returnType: typeof(Color), declaringType: typeof(SOLRITRAEntryCustom), defaultValue: null);
        /// <summary>
        /// Propriedade Cor de Background
        /// </summary>
        public Color GeneralColor
        {
            get => (Color)GetValue(GeneralColorProperty);
            set => SetValue(GeneralColorProperty, value);
        }

        /// <summary>
        /// Propriedade Box Model que indica o Padding dentro do campo.
        /// </summary>
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(propertyName: nameof(Padding),
            returnType: typeof(Thickness), declaringType: typeof(SOLRITRAEntryCustom), defaultValue: new Thickness());

        /// <summary>
        /// Nothing in this class reads Padding. It is only stored in PaddingProperty, defaulting to
        /// a zero Thickness, for other code to read.
        /// </summary>
        public Thickness Padding
        {
            get => (Thickness)GetValue(PaddingProperty);
            set => SetValue(PaddingProperty, value);
        }

        #endregion

        #region Construtor

        /// <summary>
        /// Construtor
        /// </summary>
        public SOLRITRAEntryCustom()
        {
            // Binds this entry's own BackgroundColor to its GeneralColor, so setting GeneralColor
            // repaints the background. Because the binding is TwoWay, a direct BackgroundColor
            // change flows back into GeneralColor.
            SetBinding(BackgroundColorProperty, new Binding(nameof(GeneralColor), BindingMode.TwoWay, source: this));
        }

        #endregion
    }
}
