using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    /// <summary>
    /// Customização do Editor do Xamarin.Forms
    /// Editor com bindable (GeneralColor) que é utilizado para esconder a linha de baixo do ios e altera a cor de fundo do editor
    /// </summary>
    public class SOLRITRAEditorCustom : Editor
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

        #endregion

        #region Construtor

        /// <summary>
        /// Construtor
        /// </summary>
        public SOLRITRAEditorCustom()
        {
            // Binds this editor's own BackgroundColor to its GeneralColor, so setting GeneralColor
            // repaints the background. Because the binding is TwoWay, a direct change to
            // BackgroundColor is also written back into GeneralColor.
            SetBinding(BackgroundColorProperty, new Binding(nameof(GeneralColor), BindingMode.TwoWay, source: this));
        }

        #endregion
    }
}
