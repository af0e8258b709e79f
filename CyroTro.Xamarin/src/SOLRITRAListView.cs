using System;
using System.Linq;
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    /// <summary>
    /// Customização do ListView
    /// </summary>
    public class SOLRITRAListView : ListView
    {
        #region Eventos

        /// <summary>
        /// Evento para chocar o click do item
        /// </summary>
        public new event EventHandler<ItemTappedEventArgs> ItemTapped
        {
            // Hides ListView.ItemTapped. Handlers added through this type run only after the cell
            // animation, while handlers added through a ListView reference bypass it.
            add
            {
                _itemTapped += value;
            }

            remove
            {
                _itemTapped -= value;
            }
        }
        private event EventHandler<ItemTappedEventArgs> _itemTapped;

        #endregion

        /// <summary>
        /// Lista do itens do ListView
        /// </summary>
        public new ITemplatedItemsList<Cell> TemplatedItems
        {
            get { return ((ITemplatedItemsView<Cell>)this).TemplatedItems; }
        }

        /// <summary>
        /// Método para retornar o item do ListView
        /// </summary>
        /// <param name="itemData">Item que esta montando a lista</param>
        /// <returns>ViewCell template</returns>
        public Cell GetTemplatedItem(object itemData)
        {
            // Matches by reference against realized cells. First throws InvalidOperationException
            // when no cell has that item as BindingContext.
            return TemplatedItems.First(p => p.BindingContext == itemData);
        }

        /// <summary>
        /// Propriedade que identifica que esta carregando a configuração de view do ListView
        /// </summary>
        public bool IsProcessing { get; set; }

        #region Construtor

        /// <summary>
        /// Construtor
        /// </summary>
        public SOLRITRAListView()
        {
            RowHeight = 80;
            Margin = new Thickness(0);
            IsProcessing = false;
            // The base event is wired once here and routes every tap through the animation below.
            base.ItemTapped += SOLRITRAListView_ItemTapped;
        }

        /// <summary>
        /// Evento do clique no item, faz a animação da célula e chama o delegate caso exista
        /// </summary>
        /// <param name="sender">Componente</param>
        /// <param name="e">Argumentos do evento</param>
        private async void SOLRITRAListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // IsAnimate is a static flag also used by SOLRITRAImage. Taps arriving during any animation
            // are dropped.
            if (!SOLRITRAAnimateButton.IsAnimate)
            {
                SOLRITRAAnimateButton.IsAnimate = true;

                try
                {
                    // Grouped lists and lists without an ItemTemplate skip the animation but still
                    // raise ItemTapped.
                    if (ItemTemplate != null && !IsGroupingEnabled)
                    {
                        var cell = GetTemplatedItem(e.Item);

                        if (cell is ViewCell)
                            await SOLRITRAAnimateButton.Execute<View>(((ViewCell)cell).View);
                    }

                    if (_itemTapped != null)
                        _itemTapped(sender, e);
                }
                finally
                {
                    // Reset in finally so that an exception cannot leave all later taps blocked.
                    SOLRITRAAnimateButton.IsAnimate = false;
                }
            }
        }

        #endregion
    }
}
