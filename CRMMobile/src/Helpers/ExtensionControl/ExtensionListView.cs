/*
 * Makes a tap on a non-null list item run a bindable command with that item as its parameter, then
 * clears the selection.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace CRMMobile.Helpers.ExtensionControl
{
    public class ExtensionListView : ListView
    {
        public static BindableProperty ItemClickCommandProperty =
            BindableProperty.Create("ItemClickCommand", typeof(ICommand), typeof(ExtensionListView));

        public ICommand ItemClickCommand
        {
            get { return (ICommand)GetValue(ItemClickCommandProperty); }
            set { SetValue(ItemClickCommandProperty, value); }
        }

        public ExtensionListView()
        {
            ItemTapped += OnItemTapped;
        }

        void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item != null)
            {
                if (ItemClickCommand != null) ItemClickCommand.Execute(e.Item);
                // Runs even when no command is bound, so a tapped row never stays selected.
                SelectedItem = null;
            }
        }
    }
}
