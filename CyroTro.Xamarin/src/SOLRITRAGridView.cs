using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    /// <summary>
    /// Representa um grid dinâmico que aceita DataTemplate e Coluna e Linhas criadas automaticamente como o ListView
    /// </summary>
    public class SOLRITRAGridView : SOLRITRAGrid
    {
        #region Atributos e Propriedades

        #region ItemsSource

        /// <summary>
        /// Propriedade bindable de ItemsSource
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SOLRITRAGridView), null, BindingMode.OneWay, null, ItemsSourceChanged);

        /// <summary>
        /// Instancia "escondida" do ObservableCollections
        /// </summary>
        private ObservableCollection<object> _observableSource;

        /// <summary>
        /// Coleção de origem observada diretamente para receber as notificações
        /// </summary>
        private INotifyCollectionChanged _notifySource;

        /// <summary>
        /// Retorna uma instância da lista de itens
        /// </summary>
        protected ObservableCollection<object> ObservableSource
        {
            get => _observableSource;

            // Moves the CollectionChanged subscription from the old collection to the new one, so
            // at most one collection feeds this grid. Assigning null just unhooks the old one.
            set
            {
                if (_observableSource != null)
                    _observableSource.CollectionChanged -= CollectionChanged;

                _observableSource = value;

                if (_observableSource != null)
                    _observableSource.CollectionChanged += CollectionChanged;
            }
        }

        /// <summary>
        /// Método que trata alteração realizada na ObservableCollection quando inserido, removido, substituido...
        /// </summary>
        /// <param name="sender">Lista que foi atualizada</param>
        /// <param name="e">Argumento da ObservableSource que mudou</param>
        private void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Each case edits Children by the same index the source used, which assumes children
            // mirror source items one-to-one and in order.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Increments the index per new item to keep source order. Two items added at
                    // index 3 land at 3 and 4.
                    var ndx = e.NewStartingIndex;
                    foreach (var item in e.NewItems)
                    {
                        Children.Insert(ndx++, GetItemView(item));
                    }
                    break;

                case NotifyCollectionChangedAction.Move:
                    var o = ((IList)sender)[e.NewStartingIndex];
                    Children.RemoveAt(e.OldStartingIndex);
                    Children.Insert(e.NewStartingIndex, GetItemView(o));
                    break;

                case NotifyCollectionChangedAction.Remove:
                    Children.RemoveAt(e.OldStartingIndex);
                    break;

                case NotifyCollectionChangedAction.Replace:
                    Children.RemoveAt(e.OldStartingIndex);
                    Children.Insert(e.NewStartingIndex, GetItemView(((IList)sender)[e.NewStartingIndex]));
                    break;

                case NotifyCollectionChangedAction.Reset:
                    // A Reset carries no item list, so every child is rebuilt from ItemsSource.
                    Children.Clear();
                    foreach (var item in ItemsSource)
                    {
                        Children.Add(GetItemView(item));
                    }
                    break;
            }
            // Any insert or removal shifts every later cell, so Row and Column are recomputed for
            // all children.
            ReposicionaCelulasGrid();
        }

        /// <summary>
        /// Responsável por alterar o tamanho dos itens do Grid
        /// </summary>
        private void ReposicionaCelulasGrid()
        {
            // Cells fill row by row. With MaxColumns = 2, child 5 goes to row 2, column 1.
            // MaxColumns must be positive; zero throws DivideByZeroException on the first child.
            for (var i = 0; i < Children.Count; i++)
            {
                var child = (BindableObject)Children[i];
                var childRow = i / MaxColumns;
                var childCol = i % MaxColumns;
                child.SetValue(RowProperty, childRow);
                child.SetValue(ColumnProperty, childCol);
            }
        }

        /// <summary>
        /// Recebe a lista de itens
        /// </summary>
        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        #endregion

        #region Templates

        /// <summary>
        /// Recebe o Template ou DataTemplateSelector para exibição dos itens
        /// </summary>
        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SOLRITRAGridView), null, BindingMode.OneWay, null);

        /// <summary>
        /// Propriedade Template ou DataTemplateSelector
        /// </summary>
        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        #endregion

        /// <summary>
        /// Quantidade de colunas no Grid, o padrão é 2
        /// </summary>
        public int MaxColumns { get; set; }

        /// <summary>
        /// Recebe a altura dos itens, o padrão é 100px
        /// </summary>
        public float CellHeight { get; set; }

        #endregion

        #region Eventos

        /// <summary>
        /// Evento para receber as informações do Grid após a criação
        /// </summary>
        public event EventRowsCreated OnRowsCreated;

        /// <summary>
        /// Evento para receber as informações do Grid após a criação
        /// </summary>
        public event EventColumnsCreated OnColumnsCreated;

        #endregion

        #region Construtor

        /// <summary>
        /// Construtor
        /// </summary>
        public SOLRITRAGridView()
        {
            // Defaults to two columns and 1-unit spacing between cells.
            MaxColumns = 2;
            CellHeight = 100;
            ColumnSpacing = 1;
            RowSpacing = 1;
        }

        #endregion

        /// <summary>
        /// Evento chamado ao alterar o Bindable ItemsSource
        /// </summary>
        /// <param name="bindable">Objeto</param>
        /// <param name="oldValue">Valor antigo do objeto</param>
        /// <param name="newValue">Novo valor do objeto</param>
        private static void ItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((SOLRITRAGridView)bindable).SetItems();
        }

        /// <summary>
        /// Método para atribuir o ItemsSource
        /// </summary>
        protected virtual void SetItems()
        {
            // Children are cleared first, so a null ItemsSource leaves an empty grid. Its existing
            // row and column definitions are kept.
            Children.Clear();

            if (_notifySource != null)
                _notifySource.CollectionChanged -= CollectionChanged;
            _notifySource = null;

            if (ItemsSource == null)
            {
                ObservableSource = null;
                return;
            }

            ColumnDefinitions.Clear();
            RowDefinitions.Clear();

            for (var i = 0; i < MaxColumns; i++)
            {
                // Every column gets the same star weight, so the width is split evenly. With 3
                // columns each gets 1/3*.
                ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1 / (double)MaxColumns, GridUnitType.Star) });
            }

            // ItemsSource must implement IList here, or the cast throws InvalidCastException. The
            // division is done in floating point so the partial row survives Ceiling. For example,
            // 5 items in 2 columns gives 2.5, which becomes 3 rows.
            var totalRows = Math.Ceiling((float)((IList)ItemsSource).Count / MaxColumns);

            for (var i = 0; i < totalRows; i++)
            {
                // All rows get equal star weight and share the grid's height evenly.
                RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            }

            foreach (var item in ItemsSource)
            {
                Children.Add(GetItemView(item));
            }

            ReposicionaCelulasGrid();

            // Raised after definitions are built and cells are placed, so handlers receive the
            // final rows and columns.
            OnRowsCreated?.Invoke(this, RowDefinitions);
            OnColumnsCreated?.Invoke(this, ColumnDefinitions);

            //Para fazer o bind das informações caso seja uma ObservableCollection.
            if (ItemsSource.GetType().IsConstructedGenericType && ItemsSource.GetType().GetGenericTypeDefinition() == typeof(ObservableCollection<>))
            {
                // Only an ObservableCollection<T> source gets change tracking. Any other list is
                // drawn once and is not watched.
                ObservableSource = new ObservableCollection<object>(ItemsSource.Cast<object>());
                _notifySource = (INotifyCollectionChanged)ItemsSource;
                _notifySource.CollectionChanged += CollectionChanged;
            }
        }

        /// <summary>
        /// Método para retornar o item de acordo com o Template
        /// </summary>
        /// <param name="item">Item que será montado</param>
        /// <returns></returns>
        protected virtual View GetItemView(object item)
        {
            object content = null;

            // DataTemplateSelector derives from DataTemplate, so it must be tested first. It picks
            // a template per item, and that template is then instantiated.
            if (ItemTemplate is DataTemplateSelector)
            {
                content = ((DataTemplateSelector)ItemTemplate).SelectTemplate(item, this);
                if (content is DataTemplate)
                    content = ((DataTemplate)content).CreateContent();
            }
            else
            {
                // ItemTemplate must be set; a null template throws NullReferenceException here.
                content = ItemTemplate.CreateContent();
            }

            View view = null;
            if (content is View)
            {
                view = (View)content;
                view.BindingContext = item;
            }
            // A ViewCell cannot be a grid child, so its inner View is returned. Both the cell and
            // the View get the item as BindingContext.
            if (content is ViewCell)
            {
                var cell = (ViewCell)content;
                cell.BindingContext = item;
                view = cell.View;
                view.BindingContext = item;

            }

            // Null when the template produced neither a View nor a ViewCell.
            return view;
        }
    }
}
