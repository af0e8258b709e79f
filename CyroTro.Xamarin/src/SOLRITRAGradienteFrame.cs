using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    /// <summary>
    /// Customização do Frame do Xamarin.Forms
    /// Frame com bindable (CornerRadius) que é utilizado para esconder a linha de baixo do ios e vertical do Android
    /// </summary>
    public class SOLRITRAGradienteFrame : Frame
    {
        #region Atributos e Propriedades

        /// <summary>
        /// Propriedade bindable para receber o raio da borda
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(propertyName: nameof(SOLRITRAGradienteFrame),
            returnType: typeof(CornerRadius), declaringType: typeof(SOLRITRACustomClass), defaultValue: null);
        /// <summary>
        /// Propriedade borda
        /// </summary>
        public CornerRadius CornerRadius
        {
            // This CornerRadius hides the inherited float Frame.CornerRadius. Access through a
            // Frame reference reaches the base value instead.
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        /// <summary>
        /// Cor do degrade
        /// </summary>
        public Color StartColor { get; set; }
        /// <summary>
        /// Cor final do degrade
        /// </summary>
        public Color EndColor { get; set; }

        /// <summary>
        /// Define a orientaçao do degrade
        /// </summary>
        public bool VerticalOrientationGradient { get; set; }
        #endregion

        /// <summary>
        /// Construtor
        /// </summary>
        public SOLRITRAGradienteFrame()
        {
            // Sets the inherited single radius to 0, so the per-corner CornerRadius declared here
            // is the only rounding value this class carries.
            base.CornerRadius = 0;
        }
    }
}
