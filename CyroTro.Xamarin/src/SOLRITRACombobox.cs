/*
 * Holds the data for a combobox view: a list of strings, a selected index, and an ItemSelected
 * event raised through OnItemSelected.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    public class SOLRITRACombobox : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(List<string>), typeof(List<string>), null, BindingMode.OneWay);
        /// <summary>
        /// Defaults to -1.
        /// </summary>
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(int), (int)-1, BindingMode.OneWay);
        public List<string> ItemsSource
        {
            get { return (List<string>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public event System.EventHandler<ItemSelectedEventArgs> ItemSelected;

        /// <summary>
        /// Raises ItemSelected carrying pos but leaves SelectedIndex unchanged, so the index and
        /// the event can differ until the caller sets both.
        /// </summary>
        public void OnItemSelected(int pos)
        {
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs() { SelectedIndex = pos });
        }

        public SOLRITRACombobox()
        {
        }
    }
    /// <summary>
    /// Payload for ItemSelected, carrying the chosen position.
    /// </summary>
    public class ItemSelectedEventArgs : System.EventArgs
    {
        public int SelectedIndex { get; set; }
    }
}
