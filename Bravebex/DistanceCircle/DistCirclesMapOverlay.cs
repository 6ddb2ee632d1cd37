using System;
using System.Drawing;
using System.Globalization;
using AMS.Profile;
using GMap.NET;
using GMap.NET.WindowsForms;

namespace Bravebex.DistanceCircle
{
    /// <summary>
    /// Zeigt um einen zentralen Punkt eine Ringen mit angegebenen Radien an
    /// </summary>
    public class DistCirclesMapOverlay : GMapOverlay
    {
        /// <summary>
        /// Profile mit den Einstellungen der Entfernungsangaben
        /// </summary>
        private readonly Profile profile;

        protected readonly DistCircleMarker distCircle1Marker;
        protected readonly DistCircleMarker distCircle2Marker;
        protected readonly DistCircleMarker distCircle3Marker;

        public DistCirclesMapOverlay(BravebexForm bravebexForm, Profile profile)
            : base("DistCirclesMapOverlay")
        {
            this.profile = profile;
            // Markers start at 0,0 until UpdateCenter is called.
            distCircle1Marker = new DistCircleMarker(bravebexForm, new PointLatLng(0, 0));
            Markers.Add(distCircle1Marker);
            distCircle2Marker = new DistCircleMarker(bravebexForm, new PointLatLng(0, 0));
            Markers.Add(distCircle2Marker);
            distCircle3Marker = new DistCircleMarker(bravebexForm, new PointLatLng(0, 0));
            Markers.Add(distCircle3Marker);
            InitProperties();
        }

        /// <summary>
        /// Setze den Startpunkt der Entfernungskreise
        /// </summary>
        /// <param name="latLng"></param>
        public void UpdateCenter(PointLatLng latLng)
        {
            distCircle1Marker.Position = latLng;
            distCircle2Marker.Position = latLng;
            distCircle3Marker.Position = latLng;
        }

        /// <summary>
        /// Öffne Settings und initialisiere 3 Ringe mit in den Einstellungen angegebenen Eigenschaften
        /// </summary>
        public void InitProperties()
        {
            // Defaults apply when the profile has no value; the three sets form inner, middle and
            // outer rings. They are written in the current culture, as FromCSVToDoubleArray reads them.
            string strSizesKernel = profile.GetValue("DistCircles", "Sizes1", string.Join("; ", new[] { 0.1, 0.2, 0.3, 0.5, 0.75 }));
            Color strColorKernel = Color.FromArgb(profile.GetValue("DistCircles", "Color1", Color.Red.ToArgb()));
            // The setting is read as an integer and then widened to a float width.
            Single strThicknessKernel = profile.GetValue("DistCircles", "Thickness1", 1);
            distCircle1Marker.Sizes = FromCSVToDoubleArray(strSizesKernel);
            distCircle1Marker.Pen.Dispose();
            distCircle1Marker.Pen = new Pen(strColorKernel, strThicknessKernel);

            string strSizesInner = profile.GetValue("DistCircles", "Sizes2", "1");
            Color strColorInner = Color.FromArgb(profile.GetValue("DistCircles", "Color2", Color.DarkRed.ToArgb()));
            Single strThicknessInner = profile.GetValue("DistCircles", "Thickness2", 3);
            distCircle2Marker.Sizes = FromCSVToDoubleArray(strSizesInner);
            distCircle2Marker.Pen.Dispose();
            distCircle2Marker.Pen = new Pen(strColorInner, strThicknessInner);

            string strSizesOuter = profile.GetValue("DistCircles", "Sizes3", string.Join("; ", new[] { 1.5, 2, 2.5, 5, 10, 20, 50 }));
            Color strColorOuter = Color.FromArgb(profile.GetValue("DistCircles", "Color3", Color.Maroon.ToArgb()));
            Single strThicknessOuter = profile.GetValue("DistCircles", "Thickness3", 1);
            distCircle3Marker.Sizes = FromCSVToDoubleArray(strSizesOuter);
            distCircle3Marker.Pen.Dispose();
            distCircle3Marker.Pen = new Pen(strColorOuter, strThicknessOuter);
        }

        /// <summary>
        /// Lese die CSV Zeile
        /// </summary>
        /// <param name="csv">Zeile in dem die Zahlen enthalten sind</param>
        /// <returns>in CSV angegebene Liste, nicht parsebare Werte sind 1.0</returns>
        protected static double[] FromCSVToDoubleArray(string csv)
        {
            // In cultures with a comma as decimal separator only ';' splits values, so "0,5;1"
            // gives 0.5 and 1.
            char separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == "," ? ';' : ',';
            string[] arr = csv.Split(new[] { separator, ';' }, StringSplitOptions.RemoveEmptyEntries);
            double[] res = new double[arr.Length];
            for (int i = 0; i < arr.Length; i++)
            {
                try
                {
                    // Parsing uses the current culture, matching the choice of separator above.
                    res[i] = double.Parse(arr[i].Trim());
                }
                catch
                {
                    // A value that cannot be parsed becomes a ring of 1 instead of being dropped.
                    res[i] = 1.0;
                }
            }

            return res;
        }
    }
}
