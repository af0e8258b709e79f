/*
 * Picker whose Items are filled from a bindable ItemsSource by calling ToString on each element,
 * with a bindable SelectedItem kept in step with SelectedIndex. Matching is by text in both
 * directions, so SelectedItem holds the display string rather than the source object.
 */
using System;
using System.Collections;
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    public class SOLRITRAPicker : Picker
    {
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }

        }
        public static BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource",
                                                             typeof(IEnumerable),
                                                             typeof(SOLRITRAPicker), null, BindingMode.TwoWay, propertyChanged: OnItemsSourceChanged);
        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }

        }
        public static BindableProperty SelectedItemProperty = BindableProperty.Create("SelectedItem",
                                                             typeof(object),
                                                             typeof(SOLRITRAPicker), null, BindingMode.Default, propertyChanged: OnSelectedItemChanged);
        public SOLRITRAPicker()
        {
            this.SelectedIndexChanged += SOLRITRAPicker_SelectedIndexChanged;
        }

        /// <summary>
        /// An empty list or an index of -1 means nothing is selected, so SelectedItem becomes null.
        /// </summary>
        void SOLRITRAPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.Items.Count > 0 && this.SelectedIndex >= 0)
                SelectedItem = this.Items[this.SelectedIndex];
            else
                SelectedItem = null;
        }

        /// <summary>
        /// Items are rebuilt from scratch for every new source; a non-empty source selects its
        /// first entry, which then sets SelectedIndex to 0 through OnSelectedItemChanged.
        /// </summary>
        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var picker = bindable as SOLRITRAPicker;
            picker.Items.Clear();
            if (newValue != null)
            {
                foreach (var item in (IEnumerable)newValue)
                {
                    picker.Items.Add(item.ToString());
                }

                if (picker.Items.Count > 0)
                    picker.SelectedItem = picker.Items[0];
            }
        }
        /// <summary>
        /// Lookup is by text, so duplicates resolve to the first match. An unmatched value gives
        /// index -1, which clears the selection and, when the index changes, resets SelectedItem to
        /// null. A null value leaves the index alone.
        /// </summary>
        private static void OnSelectedItemChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var picker = bindable as SOLRITRAPicker;
            if (newvalue != null)
                picker.SelectedIndex = picker.Items.IndexOf(newvalue.ToString());
        }
    }
}
