/*
 * Generic event arguments carrying one value, set only by the constructor.
 */
namespace CyroTro.Xamarin
{
    public class EventArgs<T> : System.EventArgs
    {
        public EventArgs(T value)
        {
            Value = value;
        }
        public T Value { get; private set; }
    }
}
