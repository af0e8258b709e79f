/*
 * Plain holder pairing label and value text with typed data.
 */
namespace CyroTro.Xamarin
{
    public class SOLRITRAFieldItem<T>
    {
        public string Label { get; set; }
        public string Value { get; set; }
        public T Data { get; set; }
    }
}
