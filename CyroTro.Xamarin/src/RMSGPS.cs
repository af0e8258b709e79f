/*
 * Wraps the cross-platform geolocator singleton to read the device position. Both fetch methods
 * first check that geolocation exists and is turned on. They then apply the shared static Precisao
 * as the locator's desired accuracy before requesting a position. GetGeoLocator reports problems
 * by throwing, while BeginGeoLocatorAsyn returns quietly and delivers a position only through its
 * callback on the main thread.
 */
using Plugin.Geolocator.Abstractions;
using CyroTro.Xamarin.Resx;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CyroTro.Xamarin
{
    public class RMSGPS
    {
        /// <summary>
        /// This value is applied to the singleton locator on every request, so a change affects
        /// later calls from anywhere in the app.
        /// </summary>
        public static int Precisao { get; set; } = 100;

        /// <summary>
        /// Measured in milliseconds and used only by BeginGeoLocatorAsyn, since GetGeoLocator takes
        /// its own timeout.
        /// </summary>
        public static int TimeOut { get; set; } = 60000;

        public static bool IsGeolocationAvailable()
        {
            return Plugin.Geolocator.CrossGeolocator.Current.IsGeolocationAvailable;
        }

        public static bool IsGeolocationEnabled()
        {
            return Plugin.Geolocator.CrossGeolocator.Current.IsGeolocationEnabled;
        }

        public static async Task<Position> GetGeoLocator(int timeOut)
        {
            
            var locator = Plugin.Geolocator.CrossGeolocator.Current;

            if (!locator.IsGeolocationAvailable)
            {
                // The messages come from the localized resources. Failures inside GetPositionAsync
                // are not caught here and reach the awaiting caller.
                throw new System.Exception(LibResource.MessageGPSNaoDiponivel);
            }

            if (!locator.IsGeolocationEnabled)
            {
                throw new System.Exception(LibResource.MessageGPSNaoHabilitado);
            }

            locator.DesiredAccuracy = Precisao;

            // Heading is requested only when the locator supports it.
            var position = await locator.GetPositionAsync(System.TimeSpan.FromMilliseconds(timeOut), null, locator.SupportsHeading);

            return position;
        }

        /// <summary>
        /// Obtém as coordenadas GPS de forma assíncrona, descobrindo a latitude e longitude do device.
        /// </summary>
        public static async void BeginGeoLocatorAsyn(System.Action<Position> callbackResult)
        {
            // Because the method is async void, callers cannot await it or observe its failures.
            // When GPS is unavailable or disabled it simply returns without calling
            // callbackResult.
            var locator = Plugin.Geolocator.CrossGeolocator.Current;

            if (!locator.IsGeolocationAvailable)
            {
                SOLRITRADebug.WriteLine(">>> GPS não disponível.");
                return;
            }

            if (!locator.IsGeolocationEnabled)
            {
                SOLRITRADebug.WriteLine(">>> GPS está desabilitado.");
                return;
            }

            locator.DesiredAccuracy = Precisao;

            try
            {
                var position = await locator.GetPositionAsync(System.TimeSpan.FromMilliseconds(TimeOut), null, locator.SupportsHeading);

                // The callback runs on the main thread, so it may update the UI. It is never
                // invoked when the request throws, because the catch only logs.
                Device.BeginInvokeOnMainThread(() =>
                {

                    SOLRITRADebug.WriteLine(string.Format(">>> Coordenadas GPS - Latitude: {0} Longitude: {1} Altitude: {2}", position.Latitude, position.Longitude, position.Altitude));

                    callbackResult.Invoke(position);
                });
            }

            catch (System.Exception ex)
            {
                SOLRITRADebug.WriteLineError(ex.Message);
            }
        }
    }
}
