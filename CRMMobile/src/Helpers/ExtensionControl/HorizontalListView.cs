/*
 * Shows a bindable collection as a row of views inside a horizontally scrolling container, one
 * view per item. Any change of the items source, the template or the item size rebuilds the whole
 * row through Refresh. A change of the items source also moves the collection-changed subscription
 * from the old collection to the new one, so adds and removals inside an observable collection
 * rebuild the row as well. A tap on an item view writes that item back to SelectedItem.
 */
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace CRMMobile.Helpers.ExtensionControl
{
    /// <summary>
    /// A list that scrolls sideways: one view per item, made from ItemTemplate, in a horizontal
    /// StackLayout. Tapping an item makes it the SelectedItem; the list is rebuilt when ItemsSource
    /// or its collection changes.
    /// </summary>
    public class HorizontalListView : ScrollView
    {
        /// <summary>
        /// The handler receives both the old and the new value, so OnItemsSourceChanged can move
        /// the collection subscription before it rebuilds.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(HorizontalListView),
                                    propertyChanged: (b, o, n) => ((HorizontalListView)b).OnItemsSourceChanged(o, n));

        /// <summary>
        /// Two-way, so the item written on a tap flows back to the bound view-model property.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(HorizontalListView),
                                    defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(HorizontalListView),
                                    propertyChanged: (b, o, n) => ((HorizontalListView)b).Refresh());

        /// <summary>
        /// The default of -1 is the Xamarin.Forms value for no size request, so by default each
        /// item view sizes itself in the layout.
        /// </summary>
        public static readonly BindableProperty ItemHeightRequestProperty =
            BindableProperty.Create(nameof(ItemHeightRequest), typeof(double), typeof(HorizontalListView), -1d,
                                    propertyChanged: (b, o, n) => ((HorizontalListView)b).Refresh());

        public static readonly BindableProperty ItemWidthRequestProperty =
            BindableProperty.Create(nameof(ItemWidthRequest), typeof(double), typeof(HorizontalListView), -1d,
                                    propertyChanged: (b, o, n) => ((HorizontalListView)b).Refresh());

        /// <summary>
        /// The scroll view's only content; Refresh empties and refills it, and nothing else touches
        /// its children.
        /// </summary>
        private readonly StackLayout itemsLayout = new StackLayout { Orientation = StackOrientation.Horizontal };

        public HorizontalListView()
        {
            Orientation = ScrollOrientation.Horizontal;
            Content = itemsLayout;
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public double ItemHeightRequest
        {
            get { return (double)GetValue(ItemHeightRequestProperty); }
            set { SetValue(ItemHeightRequestProperty, value); }
        }

        public double ItemWidthRequest
        {
            get { return (double)GetValue(ItemWidthRequestProperty); }
            set { SetValue(ItemWidthRequestProperty, value); }
        }

        /// <summary>
        /// Unsubscribing the old collection stops it from rebuilding this list after it has been
        /// replaced.
        /// </summary>
        private void OnItemsSourceChanged(object oldValue, object newValue)
        {
            if (oldValue is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= OnCollectionChanged;
            if (newValue is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += OnCollectionChanged;
            // Rebuilds even when neither value is observable, for example a plain list, or null,
            // which leaves the row empty.
            Refresh();
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Every kind of change, whether add, remove, move or reset, rebuilds all item views;
            // no view is updated in place.
            Refresh();
        }

        /// <summary>
        /// Rebuilds every item view. A tap sets SelectedItem; tapping the item already selected
        /// changes nothing, as with any bindable property set to its own value.
        /// </summary>
        private void Refresh()
        {
            // Clearing comes before the null checks, so a null source or template leaves an empty
            // row instead of stale views.
            itemsLayout.Children.Clear();
            if (ItemsSource == null || ItemTemplate == null) return;

            foreach (var item in ItemsSource)
            {
                // A DataTemplateSelector chooses a template for each item; a plain DataTemplate is
                // used for all of them.
                var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
                var content = template.CreateContent();
                // A template may produce a View or a ViewCell, whose View is used; any other
                // content is skipped without an error.
                var view = content as View ?? (content as ViewCell)?.View;
                if (view == null) continue;

                view.BindingContext = item;
                view.HeightRequest = ItemHeightRequest;
                view.WidthRequest = ItemWidthRequest;
                var tap = new TapGestureRecognizer();
                // The lambda captures the item of this iteration, so each view selects its own
                // item.
                tap.Tapped += (sender, e) => SelectedItem = item;
                view.GestureRecognizers.Add(tap);
                itemsLayout.Children.Add(view);
            }
        }
    }
}
