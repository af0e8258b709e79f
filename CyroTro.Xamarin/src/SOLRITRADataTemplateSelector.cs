/*
 * Template selector that hands the choice to OnGetItemTemplate, casting each item to T. It returns
 * null when no handler is attached, and when several handlers are attached the last one's result
 * wins.
 */
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    public class SOLRITRADataTemplateSelector<T> : DataTemplateSelector
    {
        public delegate DataTemplate EventGetItemTemplate(T item, BindableObject container);
        public event EventGetItemTemplate OnGetItemTemplate;

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (OnGetItemTemplate != null)
            { return OnGetItemTemplate.Invoke((T)item, container); }
            return null;
        }
    }
}
