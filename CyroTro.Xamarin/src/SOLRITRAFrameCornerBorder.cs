using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    /// <summary>
    /// Customização do Frame do Xamarin.Forms
    /// Frame com bindable (CornerRadius) que é utilizado para esconder a linha de baixo do ios e vertical do Android
    /// </summary>
    public class SOLRITRAFrameCornerBorder : Frame
    {
        #region Atributos e Propriedades

        /// <summary>
        /// Propriedade bindable para receber o raio da borda
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(propertyName: nameof(SOLRITRAFrameCornerBorder), returnType: typeof(CornerRadius),
            declaringType: typeof(SOLRITRACustomClass), defaultValue: null);
        /// <summary>
        /// Propriedade borda
        /// </summary>
        public CornerRadius CornerRadius
        {
            // This CornerRadius hides the inherited float Frame.CornerRadius. Access through this
            // type reaches CornerRadiusProperty, while access through a Frame reference reaches
            // the base value.
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        /// <summary>
        /// Propriedade bindable para receber a quantidade de sombra
        /// </summary>
        public static BindableProperty ElevationProperty = BindableProperty.Create(propertyName: nameof(SOLRITRAFrameCornerBorder), returnType: typeof(float),
            declaringType: typeof(SOLRITRACustomClass), defaultValue: 0f);
        /// <summary>
        /// Propriedade sombra
        /// </summary>
        public float Elevation
        {
            // Defaults to 0f, so there is no elevation unless it is set.
            get => (float)GetValue(ElevationProperty);
            set => SetValue(ElevationProperty, value);
        }

        #endregion

        /// <summary>
        /// Construtor
        /// </summary>
        public SOLRITRAFrameCornerBorder()
        {
            // Sets the inherited single float radius to 0, so the per-corner CornerRadius declared
            // here is the only rounding value this class carries.
            base.CornerRadius = 0;
        }
    }
}
