/*
 * Builds a generic search screen in code: a picker of field names from GetListSearchField, a
 * search bar, and a result list whose cells come from GetItemTemplate. Pressing search passes the
 * text and chosen field to OnGetItems and shows the list it returns, editing the text clears the
 * results, and tapping a row or changing the picker raises OnItemSelected or OnSearchFieldChanged.
 * Subclasses supply the three abstract methods; a TRepository instance is created for them but not
 * queried here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CyroTro.Xamarin.Resx;
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    [global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public abstract class SOLRITRASearchPage<TItem, TRepository> : SOLRITRAContentPage where TItem : SOLRITRARecord, new() where TRepository : SOLRITRABaseRepository<TItem>, new()
    {
        protected Label labelSearchBar { get; set; }
        protected SOLRITRAPicker pickerSearchField { get; set; }
        protected SOLRITRASearchBar searchBar { get; set; }
        protected Grid gridSearchBar { get; set; }
        protected SOLRITRAListView listViewResult { get; set; }
        protected StackLayout stackLayout { get; set; }

        protected TRepository repository { get; set; }
        protected List<string> listSearchFields { get; set; }
        public IList listItems { get; set; }
        public event EventHandler<TItem> OnItemSelected;
        public event EventHandler<string> OnSearchFieldChanged;

        protected abstract Cell GetItemTemplate();
        protected abstract List<string> GetListSearchField();
        protected abstract IList OnGetItems(SOLRITRASearchText searchText);

        public SOLRITRASearchPage() : base()
        {
            this.Title = LibResource.TitlePesquisa;
            // This is a virtual call from the constructor, so a subclass override runs before that
            // subclass's own constructor body and cannot rely on fields set there.
            listSearchFields = GetListSearchField();

            repository = new TRepository();

            labelSearchBar = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.Black,
                Text = LibResource.LabelPesquisarPor
            };

            pickerSearchField = new SOLRITRAPicker
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,


            };
            pickerSearchField.SelectedIndexChanged += PickerSearchField_SelectedIndexChanged;
            pickerSearchField.ItemsSource = listSearchFields;

            searchBar = new SOLRITRASearchBar
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            searchBar.SearchButtonPressed += SearchBar_SearchButtonPressed;
            searchBar.TextChanged += SearchBar_TextChanged;

            var stackLayoutFilters = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
            };

            stackLayoutFilters.Children.Add(labelSearchBar);
            stackLayoutFilters.Children.Add(pickerSearchField);


            listViewResult = new SOLRITRAListView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ItemTemplate = new DataTemplate(() =>
                {
                    return this.GetItemTemplate();


                }),
                VerticalScrollBarVisibility = ScrollBarVisibility.Default,
                RowHeight = -1,
                HasUnevenRows = true
            };
            listViewResult.ItemTapped += ListViewResult_ItemTapped;
            listViewResult.Footer = "";


            stackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(10),
            };
     


            stackLayout.Children.Add(stackLayoutFilters);
            stackLayout.Children.Add(searchBar);
            stackLayout.Children.Add(listViewResult);

            this.Content = stackLayout;

        }


        /// <summary>
        /// Any edit, including clearing the text, empties the results, so the list only shows what
        /// was found until the text changes and a new search must be pressed.
        /// </summary>
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                listItems = null;
                listViewResult.BeginRefresh();
                listViewResult.ItemsSource = null;
                listViewResult.EndRefresh();

               
            });
        }


        /// <summary>
        /// Helper for subclasses' GetItemTemplate: a padded gray label bound to the property named
        /// by fieldBinding, so passing "Name" shows each item's Name.
        /// </summary>
        protected Cell GetItemTemplateDefault(String fieldBinding)
        {

            var grid = new Grid()
            {
                VerticalOptions = LayoutOptions.Center,
            };

            Label label1 = new Label();
            label1.SetBinding(Label.TextProperty, fieldBinding);
            label1.TextColor = Color.Gray;



            StackLayout stackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(7)
            };


            stackLayout.Children.Add(label1);
            grid.Children.Add(stackLayout);


            return new ViewCell
            {

                View = grid,


            };
        }


        /// <summary>
        /// The tapped item is cast straight to TItem, so OnGetItems must return a list holding only
        /// TItem objects.
        /// </summary>
        private void ListViewResult_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            TItem item = (TItem)e.Item;

            if (OnItemSelected != null)
                OnItemSelected(this, item);



        }

        private void PickerSearchField_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (OnSearchFieldChanged != null)
            {
                 SOLRITRADebug.WriteLine(String.Format(">>> {0}.OnSearchFieldChanged()", this.GetType().Name));
                OnSearchFieldChanged(this, (string)pickerSearchField.SelectedItem);
            }
        }

        /// <summary>
        /// OnGetItems runs on the thread that raised the event, and only the list update is posted
        /// to the main thread; listItems keeps the result so others can read it.
        /// </summary>
        private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            SOLRITRADebug.WriteLine(String.Format(">>> {0}.SearchBar_SearchButtonPressed()", this.GetType().Name));

            SOLRITRASearchText params_SOLRITRASearchText = new SOLRITRASearchText();
            params_SOLRITRASearchText.Text = searchBar.Text;

            // SelectedItem is cast to string, so the picker is expected to hold only the strings
            // from listSearchFields.
            params_SOLRITRASearchText.Field = (string)pickerSearchField.SelectedItem;


            SOLRITRADebug.WriteLine(String.Format(">>> {0}.OnGetItems({1})", this.GetType().Name, searchBar.Text));
            listItems =   OnGetItems(params_SOLRITRASearchText);


            Device.BeginInvokeOnMainThread(() =>
            {
                listViewResult.BeginRefresh();
                listViewResult.ItemsSource = (IEnumerable)listItems;
                listViewResult.EndRefresh();
            });
        }
    }
}
