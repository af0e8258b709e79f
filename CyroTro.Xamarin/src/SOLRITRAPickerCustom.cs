/*
 * Plain Picker subclass plus a generic item holding an Id, a Name and a data payload; ToString
 * returns Name, so pickers display it.
 */
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    public class SOLRITRAPickerCustom : Picker
    {
        public SOLRITRAPickerCustom()
        {
        }
    }

    public class SOLRITRAPickerItem<T>
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public T Data { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
