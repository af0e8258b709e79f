/*
 * A callback signature that receives a SOLRITRAGridView and its Xamarin.Forms row definitions.
 */
using CyroTro.Xamarin.Controls;
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    public delegate void EventRowsCreated(SOLRITRAGridView grid, RowDefinitionCollection rowDefinitions);
}
