/*
 * Adds a bindable IsVisible to a toolbar item. Hiding removes the item from its parent
 * ContentPage's ToolbarItems, and showing adds it back; both changes are posted to the main
 * thread. The default is true and the binding mode is two-way. A change made while Parent is null
 * is ignored, so a value set before the item is attached has no effect at that time.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    public class SOLRITRAToolbarItem : ToolbarItem
    {
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create
            (
                nameof(IsVisible),
                typeof(bool),
                typeof(SOLRITRAToolbarItem),
                true,
                BindingMode.TwoWay,
                null,
                OnIsVisibleChanged,
                null,
                null,
                null
            );

        public bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }

        private static void OnIsVisibleChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var toolbarItem = bindable as SOLRITRAToolbarItem;
            if (toolbarItem == null || toolbarItem.Parent == null)
                return;

            // This cast assumes the parent is a ContentPage; any other parent type throws here.
            IList<ToolbarItem> toolbarItems = ((ContentPage)toolbarItem.Parent).ToolbarItems;

            // The Contains checks stop an item from being added twice or removed when it is
            // absent. The actual change runs later, on the UI thread.
            if ((bool)newvalue && !toolbarItems.Contains(toolbarItem))
                Device.BeginInvokeOnMainThread(() => toolbarItems.Add(toolbarItem));
            else
            {
                if (!(bool)newvalue && toolbarItems.Contains(toolbarItem))
                    Device.BeginInvokeOnMainThread(() => toolbarItems.Remove(toolbarItem));
            }
        }
    }
}
