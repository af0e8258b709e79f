// Stand-in for the Xamarin.Forms.GoogleMaps package: only the members CRMMobile's coverage popup uses.
// Plain bindable state; no map is drawn.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Xamarin.Forms.GoogleMaps
{
    public enum MapType { Street, Satellite, Hybrid, None }

    public readonly struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = Math.Min(Math.Max(latitude, -90.0), 90.0);
            Longitude = longitude;
        }
        public double Latitude { get; }
        public double Longitude { get; }
        public override string ToString() => $"{Latitude}, {Longitude}";
    }

    public readonly struct Distance
    {
        public Distance(double meters) => Meters = meters;
        public double Meters { get; }
        public double Kilometers => Meters / 1000.0;
        public static Distance FromKilometers(double kilometers) => new Distance(kilometers * 1000.0);
        public static Distance FromMeters(double meters) => new Distance(meters);
    }

    public sealed class MapSpan
    {
        const double KilometersPerDegree = 111.32;

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = latitudeDegrees;
            LongitudeDegrees = longitudeDegrees;
        }

        public Position Center { get; }
        public double LatitudeDegrees { get; }
        public double LongitudeDegrees { get; }

        /// <summary>The span that shows a circle of this radius around center.</summary>
        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            var latitudeDegrees = 2 * radius.Kilometers / KilometersPerDegree;
            var cos = Math.Cos(center.Latitude * Math.PI / 180.0);
            var longitudeDegrees = cos > 1e-9 ? Math.Min(latitudeDegrees / cos, 360.0) : 360.0;
            return new MapSpan(center, latitudeDegrees, longitudeDegrees);
        }
    }

    public class Pin
    {
        public string Label { get; set; }
        public Position Position { get; set; }
        public bool IsVisible { get; set; } = true;
    }

    public class UiSettings
    {
        public bool MyLocationButtonEnabled { get; set; }
    }

    public class MapClickedEventArgs : EventArgs
    {
        public MapClickedEventArgs(Position point) => Point = point;
        public Position Point { get; }
    }

    public class Map : View
    {
        public static readonly BindableProperty IsShowingUserProperty =
            BindableProperty.Create(nameof(IsShowingUser), typeof(bool), typeof(Map), false);
        public static readonly BindableProperty MyLocationEnabledProperty =
            BindableProperty.Create(nameof(MyLocationEnabled), typeof(bool), typeof(Map), false);
        public static readonly BindableProperty HasZoomEnabledProperty =
            BindableProperty.Create(nameof(HasZoomEnabled), typeof(bool), typeof(Map), true);
        public static readonly BindableProperty MapTypeProperty =
            BindableProperty.Create(nameof(MapType), typeof(MapType), typeof(Map), MapType.Street);

        public bool IsShowingUser { get => (bool)GetValue(IsShowingUserProperty); set => SetValue(IsShowingUserProperty, value); }
        public bool MyLocationEnabled { get => (bool)GetValue(MyLocationEnabledProperty); set => SetValue(MyLocationEnabledProperty, value); }
        public bool HasZoomEnabled { get => (bool)GetValue(HasZoomEnabledProperty); set => SetValue(HasZoomEnabledProperty, value); }
        public MapType MapType { get => (MapType)GetValue(MapTypeProperty); set => SetValue(MapTypeProperty, value); }

        public IList<Pin> Pins { get; } = new ObservableCollection<Pin>();
        public UiSettings UiSettings { get; } = new UiSettings();

        /// <summary>The region last moved to; null until MoveToRegion is called.</summary>
        public MapSpan VisibleRegion { get; private set; }

        public event EventHandler<MapClickedEventArgs> MapClicked;

        /// <summary>
        /// The animate argument is ignored and no camera moves: VisibleRegion takes the span at
        /// once, whereas the package updates it after the drawn map has moved.
        /// </summary>
        public void MoveToRegion(MapSpan mapSpan, bool animate = true)
        {
            VisibleRegion = mapSpan ?? throw new ArgumentNullException(nameof(mapSpan));
            OnPropertyChanged(nameof(VisibleRegion));
        }

        /// <summary>Device side: a tap on the map at this point.</summary>
        public void SendMapClicked(Position point) => MapClicked?.Invoke(this, new MapClickedEventArgs(point));
    }
}
