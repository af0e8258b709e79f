/*
 * A callback signature that receives a SOLRITRAGridView and its Xamarin.Forms column definitions.
 */
using CyroTro.Xamarin.Controls;
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    public delegate void EventColumnsCreated(SOLRITRAGridView grid, ColumnDefinitionCollection columnDefinitions);
}
