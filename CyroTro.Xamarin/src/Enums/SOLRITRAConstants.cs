/*
 * Holds the library version as a static read-only string.
 */
using System;

namespace CyroTro.Xamarin.Enums
{
    public class SOLRITRAConstants
    {
        public static readonly string Version = "12.1.17";
    }
}
