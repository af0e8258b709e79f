/*
 * Event data holding an old and a new integer position, plus a Canceled flag that handlers can
 * set.
 */
using System;

namespace CyroTro.Xamarin
{
    public class PositionChangingEventArgs : EventArgs
    {
        public bool Canceled { get; set; }
        public int NewPosition { get; set; }
        public int OldPosition { get; set; }

        public PositionChangingEventArgs()
        {
        }
    }
}
