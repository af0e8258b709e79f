/*
 * Clamp keeps a double within [min, max]: 5.0.Clamp(0, 3) gives 3, and -1.0 gives 0. If min
 * exceeds max, max is returned.
 */
using System;
using CRMMobile.Services;

namespace CRMMobile.Helpers.ExtensionControl
{
    public static class ZoomExtension
    {
        public static double Clamp(this double self, double min, double max)
        {
            return Math.Min(max, Math.Max(self, min));
        }
    }
}
