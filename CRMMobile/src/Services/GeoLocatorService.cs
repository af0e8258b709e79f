/*
 * Provides location data: it checks whether location is turned on, reads the device's current
 * position into Latitude and Longitude, and turns an address into coordinates. Getlocation saves
 * its result in the two properties rather than returning it, so callers await it and then read
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;

namespace CRMMobile.Services
{
    public class GeoLocatorService
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        /// <summary>
        /// Reports only whether location is turned on in the plugin; it does not fetch a position.
        /// </summary>
        public bool LocationIsEnabled()
        {
            if (CrossGeolocator.Current.IsGeolocationEnabled)
            {
                return true;
            }

            return false;
        }

        public async Task Getlocation()
        {
            try
            {
                var locator = CrossGeolocator.Current;
                // Requests a fix with a desired accuracy of 50 meters before the position is read.
                locator.DesiredAccuracy = 50;

                var position = await locator.GetPositionAsync();

                // If GetPositionAsync throws, the catch below ends the call silently, and Latitude
                // and Longitude keep their earlier values (0 before the first success).
                Latitude = position.Latitude;
                Longitude = position.Longitude;
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }
        public async Task<IEnumerable<Position>> GetPositionForAddressAsync(string address)
        {
            // Only the first geocoding match is used; exceptions from geocoding are not caught
            // here and reach the caller.
            var location = (await Xamarin.Essentials.Geocoding.GetLocationsAsync(address)).FirstOrDefault();

            if (location != null)
            {
                var positionAddress = new List<Position>()
                {
                    new Position()
                    {
                        Latitude = location.Latitude,
                        Longitude = location.Longitude,
                        Altitude = location.Altitude.GetValueOrDefault(),
                        Accuracy = location.Accuracy.GetValueOrDefault()
                    }
                };

                return positionAddress;
            }

            // No match returns an empty list rather than null, so callers test Any() or Count.
            return new List<Position>();
        }

    }
}
