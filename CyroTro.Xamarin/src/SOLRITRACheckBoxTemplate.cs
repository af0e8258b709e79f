/*
 * Checkbox whose two faces are views built from data templates and stacked in the base grid's
 * single cell; SetVisible shows exactly one of them.
 */
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    public class SOLRITRACheckBoxTemplate : SOLRITRACheckBoxBase
    {
        public static readonly BindableProperty ItemTemplateCheckedProperty = BindableProperty.Create("ItemTemplateChecked", typeof(DataTemplate), typeof(SOLRITRACheckBoxTemplate), null, BindingMode.OneWay);
        public static readonly BindableProperty ItemTemplateUncheckedProperty = BindableProperty.Create("ItemTemplateUnchecked", typeof(DataTemplate), typeof(SOLRITRACheckBoxTemplate), null, BindingMode.OneWay);
        public DataTemplate ItemTemplateChecked
        {
            get { return (DataTemplate)GetValue(ItemTemplateCheckedProperty); }
            // Builds the view only on the first assignment through this setter. Later templates
            // update the property but not the shown view, and setting the bindable property
            // directly creates no view at all. The first value must be non-null, or CreateContent
            // is called on null.
            set
            {
                SetValue(ItemTemplateCheckedProperty, value);
                if (itemChecked == null)
                {
                    itemChecked = (View)((ElementTemplate)ItemTemplateChecked).CreateContent();
                    itemChecked.SetValue(Grid.RowProperty, 0);
                    itemChecked.SetValue(Grid.ColumnProperty, 0);
                    // Starts hidden to match the default unchecked state.
                    itemChecked.IsVisible = false;
                    Children.Add(itemChecked);
                }
            }
        }
        public DataTemplate ItemTemplateUnchecked
        {
            get { return (DataTemplate)GetValue(ItemTemplateUncheckedProperty); }
            set
            {
                SetValue(ItemTemplateUncheckedProperty, value);
                if (itemUnchecked == null)
                {
                    itemUnchecked = (View)((ElementTemplate)ItemTemplateUnchecked).CreateContent();
                    itemUnchecked.SetValue(Grid.RowProperty, 0);
                    itemUnchecked.SetValue(Grid.ColumnProperty, 0);
                    itemUnchecked.IsVisible = true;
                    Children.Add(itemUnchecked);
                }
            }
        }
        public View itemChecked { get; set; }
        public View itemUnchecked { get; set; }

        /// <summary>
        /// Needs both template setters to have run first, and changes visibility on the calling
        /// thread.
        /// </summary>
        protected override void SetVisible(bool value)
        {
            itemUnchecked.IsVisible = !value;
            itemChecked.IsVisible = value;
        }
    }
}
