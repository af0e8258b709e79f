/*
 * Abstract popup page that searches items by entered text within one chosen field and shows the
 * results in a grouped, paged list. The constructor builds the whole layout in code: a close icon,
 * a title, one toggle button per field name, a search entry, the result list with a "see more"
 * footer, and a loading indicator. Field buttons keep exactly one selection by changing their
 * bound SOLRITRAFilterButton, and FieldSearch reads that selection back. A search from the entry
 * or its icon stores the text and field in searchText, resets pageIndex and calls
 * FindItemsByFilter, which asks the derived OnGetItems for items and replaces or extends
 * listItems. The footer reruns the stored search for the next page, and tapping a row raises
 * OnItemSelected.
 */
using System.Collections;
using System.Threading.Tasks;
using CyroTro.Xamarin.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyroTro.Xamarin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public abstract class SOLRITRASearchPageAPI<TItem> : SOLRITRAPagePopUp where TItem : SOLRITRAGenericItem, new()
    {
        /// <summary>
        /// Drives the visibility of the "see more" footer after each fetch. Nothing in this class
        /// assigns it.
        /// </summary>
        protected bool hasNext;
        /// <summary>
        /// Number of pages fetched for the current search. It is 0 right after a new search;
        /// FindItemsByFilter increments it before fetching, so the first fetch sees 1. Derived
        /// OnGetItems can read it as the 1-based page being requested.
        /// </summary>
        protected int pageIndex;
        private FlexLayout flFields;
        /// <summary>
        /// Criteria of the last search. "See more" reuses this object, so the next page keeps the
        /// old text and field even if the entry or the selected button changed since.
        /// </summary>
        private SOLRITRASearchText searchText;

        /// <summary>
        /// Called by the list's DataTemplate each time the list creates a row cell.
        /// </summary>
        protected abstract Cell GetItemTemplate();
        /// <summary>
        /// Supplies the results for the given criteria. Grouping is enabled on the list, so each
        /// top-level element is treated as a group, and the group header binds to its HeaderField.
        /// </summary>
        protected abstract Task<IList> OnGetItems(SOLRITRASearchText searchText);

        /// <summary>
        /// Reads and writes the search entry's text directly, so setting it changes what the user
        /// sees.
        /// </summary>
        protected string TextSearch
        {
            get => searchEntry.entSearch.Text;
            set => searchEntry.entSearch.Text = value;
        }

        /// <summary>
        /// Name of the selected filter field: the ButtonText of the first selected button in layout
        /// order. For example, with fields "Name" and "Code" and "Code" clicked, it returns "Code".
        /// It returns an empty string when no button is selected, for example when listFields was
        /// empty.
        /// </summary>
        private string FieldSearch
        {
            get
            {
                foreach (View view in flFields.Children)
                {
                    // Every child of flFields is a Button whose BindingContext is an
                    // SOLRITRAFilterButton; other children would fail this cast.
                    SOLRITRAFilterButton button = (SOLRITRAFilterButton) view.BindingContext;
                    if (button.ButtonSelected)
                    {
                        return button.ButtonText;
                    }
                }

                return string.Empty;
            }
        }

        protected SOLRITRASearchEntry searchEntry { get; set; }
        protected SOLRITRAListView listViewResult { get; set; }

        /// <summary>
        /// Footer row holding the "see more" link. It starts hidden and is shown or hidden after
        /// each fetch.
        /// </summary>
        protected StackLayout slMore { get; set; }
        private ActivityIndicator atvLoad { get; set; }

        /// <summary>
        /// Builds the page from listFields, whose order sets the order of the buttons; the first
        /// button starts selected. entityName is upper-cased into the title.
        /// </summary>
        public SOLRITRASearchPageAPI(System.Collections.Generic.List<string> listFields, string entityName)
        {
            SOLRITRAImage imgClose;

            NavigationPage.SetHasNavigationBar(this, false);
            // Width and height are 90% of the main page's size, read once here.
            // Application.Current.MainPage must therefore already exist, and later size changes do
            // not resize the frame.
            Content = new Frame()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = Application.Current.MainPage.Width * 0.9,
                HeightRequest = Application.Current.MainPage.Height * 0.9,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.White,
                HasShadow = true,
                CornerRadius = 30,
                Margin = 0,
                Padding = new Thickness(20, 3, 20, 30),
                Content = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = 0,
                    Padding = 0,
                    Children =
                    {
                        new StackLayout()
                        {
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.End,
                            VerticalOptions = LayoutOptions.Start,
                            Margin = 0,
                            Padding = 0,
                            Children =
                            {
                                (imgClose = new SOLRITRAImage()
                                {
                                    HeightRequest = 20,
                                    WidthRequest = 20,
                                    Source = "iconeClose.png",
                                    AutomationId = "imgClose",
                                    Margin = new Thickness(0, 10, 0, 0)
                                })
                            }
                        },
                        new StackLayout()
                        {
                            Orientation = StackOrientation.Horizontal,
                            Margin = new Thickness(0, 0, 0, 20),
                            Padding = 0,
                            Children =
                            {
                                new Image()
                                {
                                    Source = "iconePesquisaBlueDark.png",
                                    HeightRequest = 20,
                                    WidthRequest = 20
                                },
                                new Label()
                                {
                        Text = string.Format(LibResource.LabelPesquisarItemPor.ToUpper(),entityName.ToUpper()),
                                    Style = (Style) Application.Current.Resources["LabelPoppinsSemiBoldBlue"]
                                }
                            }
                        },
                        //flexlayout
                        (flFields = new FlexLayout()
                        {
                            Wrap = FlexWrap.Wrap,
                            JustifyContent = FlexJustify.Start,
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                        }),
                        (searchEntry = new SOLRITRASearchEntry()
                        {
                            Margin = 0,
                            Padding = 0,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.Center,
                            SourceImage = "iconePesquisaGray.png",
                            HeightRequestFrame = 50,
                            entSearch =  { ReturnType = ReturnType.Search },
                        GeneralColor = (Color)Application.Current.Resources["backgroundColorGrayEntry"],
                        StyleEntry = (Style) Application.Current.Resources["EntryPoppinsSemiBoldGray"]}),

                        //List View result
                        (listViewResult = new SOLRITRAListView()
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            ItemTemplate = new DataTemplate(() =>
                            {
                                // Delegates row cells to the derived class; the factory runs once
                                // per cell the list creates.
                                return GetItemTemplate();
                            }),
                            VerticalScrollBarVisibility = ScrollBarVisibility.Default,
                            RowHeight = -1,
                            HasUnevenRows = true, 
                            IsGroupingEnabled = true,
                            GroupHeaderTemplate = new DataTemplate(() =>
                            {
                                // Group headers use this class's own template, which binds to
                                // HeaderField.
                                return GroupHeaderTemplate();
                            }),
                            Footer = slMore = new StackLayout()
                            {
                                Orientation = StackOrientation.Horizontal,
                                Children =
                                {
                                    new Label()
                                    {
                        // Tapping this label loads the next page of the current search.
                        Text = LibResource.LabelVerMais,
                                        Style =
                                            (Style) Application.Current.Resources["LabelPoppinsRegularBlue"],
                                        GestureRecognizers =
                                        {
                                            new TapGestureRecognizer()
                                            {
                                                Command = new Command(()=>{
                                                      // The sender and arguments are not used.
                                                      // SeeMore_Clicked only reads the stored searchText
                                                      // and pageIndex.
                                                      SeeMore_Clicked(null,null);
                                                }),
                                            },
                                        }
                                    }
                                },
                                IsVisible =false,
                                HorizontalOptions = LayoutOptions.Center,
                                VerticalOptions = LayoutOptions.Start,
                                Margin = new Thickness(0, 3, 0, 3),
                                Padding = 0
                            }
                        }),
                        (atvLoad = new ActivityIndicator
                        {
                            IsRunning = false,
                            IsEnabled = false,
                            IsVisible = false,
                            BackgroundColor = Color.Transparent,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            HeightRequest = 40
                        }),
                    }
                }
            };
            imgClose.Clicked += ImgClose_Clicked;
            listViewResult.ItemTapped += ListViewResult_ItemTapped;
            // The search icon and the entry's return key both go through
            // SearchBar_SearchButtonPressed, so both behave the same.
            searchEntry.imgSearch.Clicked += ImgSearch_Clicked;
            searchEntry.entSearch.Completed += EntSearch_Completed;

            // Index of the field being added. It names each button "btn0", "btn1" and so on, and
            // index 0 alone starts selected with the blue style, while the rest start gray.
            int count = 0;
            foreach (string itemField in listFields)
            {
                SOLRITRAFilterButton filterField = new SOLRITRAFilterButton();
                // ButtonName is unique per index even when two field texts are equal. Deselecting
                // compares names, so it picks out the right button.
                filterField.ButtonName = string.Format("btn{0}", count);

                // Corner radius is 20 on iOS and 40 on other platforms.
                Button btnField = new Button()
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    CornerRadius = Device.RuntimePlatform == Device.iOS ? 20 : 40,
                    HeightRequest = 35,
                    Margin = new Thickness(1, 2, 1, 2),
                    Padding = new Thickness(3, 3, 3, 3),
                    Text = filterField.ButtonText = itemField,
                    BorderWidth = 2
                };
                if (count > 0)
                {
                    filterField.ButtonSelected = false;
                    filterField.ButtonStyle = (Style) Application.Current.Resources["ButtonPoppinsLightGrayBasic"];
                }
                else
                {
                    filterField.ButtonSelected = true;
                    filterField.ButtonStyle = (Style) Application.Current.Resources["ButtonPoppinsLightBlueBasic"];
                }

                btnField.BindingContext = filterField;
                // The button's Style follows ButtonStyle on the bound SOLRITRAFilterButton, so the
                // handlers restyle buttons by changing that object rather than the Button.
                btnField.SetBinding(StyleProperty, "ButtonStyle", BindingMode.TwoWay);
                // Clicking a field button makes it the only selected one.
                btnField.Clicked += BtnField_Clicked;
                flFields.Children.Add(btnField);
                count++;
            }
        }

        /// <summary>
        /// Fetches the next page. The footer only becomes visible after a fetch has run, so by then
        /// a search has stored searchText.
        /// </summary>
        private async void SeeMore_Clicked(object sender, System.EventArgs e)
        {
            await FindItemsByFilter(searchText);
        }

        private void ListViewResult_Refreshing(object sender, System.EventArgs e)
        {
            pageIndex = 0;
            ListView listView = (ListView) sender;
            listView.IsRefreshing = true;
            Task.Run(async () => { await FindItemsByFilter(searchText); });
            listView.IsRefreshing = false;
        }

        private async void ListViewResult_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            if (listViewResult.IsRefreshing || listItems.Count == 0) return;
            if (e.Item == listItems[listItems.Count - 1] && hasNext && pageIndex > 0)
            {
                listViewResult.IsRefreshing = true;
                await FindItemsByFilter(searchText);
                listViewResult.IsRefreshing = false;
            }
        }

        /// <summary>
        /// Closes this popup without selecting an item.
        /// </summary>
        private void ImgClose_Clicked(object sender, System.EventArgs e)
        {
            CloseModal();
        }

        /// <summary>
        /// Header cell for each result group: a single label bound to the group's HeaderField.
        /// </summary>
        private Cell GroupHeaderTemplate()
        {
            //Menu item
            Label txtMenuItemName = new Label()
            {
                FontSize = 18,
                HeightRequest =30,
                Style = (Style) Application.Current.Resources["LabelPoppinsSemiBoldBlue"]
            };
            txtMenuItemName.SetBinding(Label.TextProperty, "HeaderField");
            StackLayout layoutList = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Padding = new Thickness(8),
                Children = {txtMenuItemName}
            };
            return new ViewCell {View = layoutList};
        }

        /// <summary>
        /// Runs a new search when the user presses return in the entry. Any exception from the
        /// search, including one thrown by OnGetItems, is caught and shown as an alert with an
        /// empty title and the exception message.
        /// </summary>
        private async void EntSearch_Completed(object sender, System.EventArgs e)
        {
            try
            {
                await SearchBar_SearchButtonPressed(null, null);
            }
            catch (System.Exception ex)
            {
                await DisplayAlert(string.Empty, ex.Message, "OK");
            }
        }

        /// <summary>
        /// Deselects and grays every field button whose ButtonName differs from nameBtnOut, and
        /// leaves that one untouched.
        /// </summary>
        private void SetUncheckButtonsFieldSearch(string nameBtnOut)
        {
            foreach (var view in flFields.Children)
            {
                if (((SOLRITRAFilterButton) view.BindingContext).ButtonName != nameBtnOut)
                {
                    ((SOLRITRAFilterButton) view.BindingContext).ButtonSelected = false;
                    ((SOLRITRAFilterButton) view.BindingContext).ButtonStyle =
                        (Style) Application.Current.Resources["ButtonPoppinsLightGrayBasic"];
                }
            }
        }

        /// <summary>
        /// Selects and colors the clicked button first, then deselects all the others, so exactly
        /// one field stays selected.
        /// </summary>
        private void BtnField_Clicked(object sender, System.EventArgs e)
        {
            Button btn = (Button) sender;
            ((SOLRITRAFilterButton) btn.BindingContext).ButtonSelected = true;
            ((SOLRITRAFilterButton) btn.BindingContext).ButtonStyle =
                (Style) Application.Current.Resources["ButtonPoppinsLightBlueBasic"];
            SetUncheckButtonsFieldSearch(((SOLRITRAFilterButton) btn.BindingContext).ButtonName);
        }

        /// <summary>
        /// Same search path as the entry's return key, with the same alert on failure.
        /// </summary>
        private async void ImgSearch_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                await SearchBar_SearchButtonPressed(null, null);
            }
            catch (System.Exception ex)
            {
                await DisplayAlert(string.Empty, ex.Message, "OK");
            }
        }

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
        /// Passes the tapped row, cast to TItem, to OnItemSelected subscribers. With no subscriber
        /// nothing happens and the popup stays open.
        /// </summary>
        private void ListViewResult_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            TItem t = (TItem) e.Item;
            if (OnItemSelected != null)
            {
                OnItemSelected(this,t);
            }
        }

        /// <summary>
        /// Starts a fresh search. It takes a snapshot of the current text and the selected field,
        /// and sets pageIndex to 0 so the following fetch counts as page 1 and replaces the list.
        /// </summary>
        public async Task SearchBar_SearchButtonPressed(object sender, System.EventArgs e)
        {
            SOLRITRADebug.WriteLine(string.Format(">>> {0}.SearchBar_SearchButtonPressed()", GetType().Name));
            searchText = new SOLRITRASearchText();
            searchText.Text = TextSearch;
            searchText.Field = FieldSearch;
            pageIndex = 0;
            await FindItemsByFilter(searchText);
        }

        /// <summary>
        /// Fetches one page and binds it. For a new search, pageIndex goes from 0 to 1 and
        /// listItems becomes the returned list. On "see more" it goes from 1 to 2, and only items
        /// not already in listItems, by Contains, are appended. If listItems is null at that point,
        /// nothing is appended.
        /// </summary>
        private async Task FindItemsByFilter(SOLRITRASearchText searchItem)
        {
            // Shows the loading indicator through the main thread, since this may not be running
            // on it.
            Device.BeginInvokeOnMainThread(() =>
                atvLoad.IsVisible = atvLoad.IsRunning = atvLoad.IsEnabled = true);
            // Waits 100 ms after queuing the indicator update, so that update has a chance to run
            // before the fetch begins.
            await Task.Delay(100);
            try
            {
                    // The page number is advanced before the fetch, so OnGetItems sees the page it
                    // is being asked for.
                    pageIndex++;
                    var items = await GetItemsAsync(searchItem);
                    if (pageIndex == 1)
                        listItems = items;
                    else
                        foreach (var item in items)
                        {
                            if (listItems!=null && !listItems.Contains(item))
                                listItems.Add(item);
                        }

                    // Clearing the source first makes the list rebind even when listItems is the
                    // same instance that was just appended to.
                    listViewResult.ItemsSource = null;
                    listViewResult.ItemsSource = listItems;
                    
                    // The footer is shown only while hasNext is true.
                    slMore.IsVisible = hasNext;
            }
            finally
            {
                // Hides the indicator even when the fetch throws. The exception still reaches the
                // caller, such as the search handlers that show it in an alert.
                Device.BeginInvokeOnMainThread(() =>
                    atvLoad.IsVisible = atvLoad.IsRunning = atvLoad.IsEnabled = false);
            }
        }

        /// <summary>
        /// Selects the field button whose text equals labelFieldFind and deselects the rest. If
        /// none matches, all end up deselected and FieldSearch returns an empty string. If several
        /// match, all are selected and FieldSearch returns the first.
        /// </summary>
        public void SetFieldFind(string labelFieldFind)
        {
            foreach (var view in flFields.Children)
            {
                if (((SOLRITRAFilterButton) view.BindingContext).ButtonText != labelFieldFind)
                {
                    ((SOLRITRAFilterButton) view.BindingContext).ButtonSelected = false;
                    ((SOLRITRAFilterButton) view.BindingContext).ButtonStyle =
                        (Style) Application.Current.Resources["ButtonPoppinsLightGrayBasic"];
                }
                else
                {
                    ((SOLRITRAFilterButton) view.BindingContext).ButtonSelected = true;
                    ((SOLRITRAFilterButton) view.BindingContext).ButtonStyle =
                        (Style) Application.Current.Resources["ButtonPoppinsLightBlueBasic"];
                }
            }
        }

        /// <summary>
        /// Raised on a row tap, with this page as sender and the tapped item as argument.
        /// </summary>
        public event System.EventHandler<TItem> OnItemSelected;
        /// <summary>
        /// Results currently bound to the list: replaced on page 1 and extended on later pages.
        /// </summary>
        public IList listItems { get; set; }

        /// <summary>
        /// Public entry to the derived OnGetItems, used by FindItemsByFilter for each page.
        /// </summary>
        public async Task<IList> GetItemsAsync(SOLRITRASearchText searchText)
        {
            return await OnGetItems(searchText);
        }
    }
}
