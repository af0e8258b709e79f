/*
 * Wraps a ZXing result with the scanning page, maps its result points from camera image
 * coordinates to screen coordinates, then derives their bounding rectangle. Everything is computed
 * once in the constructor, from the page's layout size, camera resolution and scale factor at that
 * moment.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

using ZXing;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;

namespace CyroTro.Xamarin
{
    public class SOLRITRAScannerResult
    {
        public Result Result { get; }

        public string Text
        {
            get { return Result.Text; }
        }

        public SOLRITRABarCodePage BarCodePage { get; set; }
        public CameraResolution cameraResolution { get; set; }
        public Point screenConverter { get; set; }
        public List<Point> listPoints { get; set; }
        public Rectangle boundsPoints { get; set; }

        public double screenWidth { get; set; }
        public double screenHeight { get; set; }

        public SOLRITRAScannerResult(Result result, SOLRITRABarCodePage barCodePage, Point screenConverter)
        {
            BarCodePage = barCodePage;

            screenWidth = barCodePage.absoluteLayout.Width;
            screenHeight = barCodePage.absoluteLayout.Height;

            Result = result;
            this.cameraResolution = barCodePage.cameraResolution;
            this.screenConverter = screenConverter;
            // Points are scaled with the page's screenConverter and must be built before
            // GetBoundsPoints, which reads listPoints and screenHeight.
            listPoints = GetListPoints(result, barCodePage.screenConverter);
            boundsPoints = GetBoundsPoints();
        }

        /// <summary>
        /// With no points, LINQ Min throws. With exactly two, the box is widened by 5 percent of
        /// the screen height on each side, e.g. 40 units up and down on an 800-high layout.
        /// </summary>
        protected Rectangle GetBoundsPoints()
        {
            var min = new Point(listPoints.Min(p => p.X), listPoints.Min(p => p.Y));
            var max = new Point(listPoints.Max(p => p.X), listPoints.Max(p => p.Y));

            if (listPoints.Count == 2)
            {
                min.Y -= (screenHeight * 0.05);
                max.Y += (screenHeight * 0.05);
            }

            return new Rectangle(min.X, min.Y, max.X - min.X, max.Y - min.Y);
        }

        protected List<Point> GetListPoints(Result result, Point screenConverter)
        {
            var listPoints = new List<Point>();

            foreach (var item in result.ResultPoints)
            {
                var point = new Point();
                // Each coordinate is multiplied by its own factor: (100, 50) with a factor of (2,
                // 1.5) becomes (200, 75).
                point.X = item.X * screenConverter.X;
                point.Y = item.Y * screenConverter.Y;

                listPoints.Add(point);
            }
            return listPoints;
        }
    }
}
