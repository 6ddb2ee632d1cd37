// Stand-in for the web services the program calls (Google Directions, Geocoding and Elevation,
// GraphHopper, BRouter, tile and WMS servers, image hosts), which these machines cannot reach.
// A small HTTP server on 127.0.0.1 that answers each kind of request in the service's format,
// computed from the request itself:
// - a route is the straight line from origin to destination, with its distance and a duration
//   from a speed per travel mode;
// - a place is looked up in the name list given at the start (lines "name;lat;lon");
// - an elevation is computed from latitude and longitude;
// - a tile, a WMS map or an image is a picture drawn for the coordinates or path asked.
// Start: WebServices.exe PORT [PLACES-FILE]
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace WebServices
{
    public static class Program
    {
        private static readonly Dictionary<string, double[]> places = new Dictionary<string, double[]>(StringComparer.OrdinalIgnoreCase);

        public static void Main(string[] args)
        {
            if (args.Length > 1)
            {
                foreach (string line in File.ReadAllLines(args[1]).Where(l => l.Contains(";")))
                {
                    string[] parts = line.Split(';');
                    places[parts[0].Trim()] = new[] { Number(parts[1]), Number(parts[2]) };
                }
            }
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + int.Parse(args[0]) + "/");
            listener.Start();
            Console.WriteLine("WebServices on " + listener.Prefixes.First());
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Answer(context.Request, context.Response);
                }
                catch (Exception ex)
                {
                    // Any failure while answering, such as a missing or malformed parameter, gives
                    // status 400 with the message as plain text, whereas Google's services report
                    // a bad request in the JSON status field.
                    context.Response.StatusCode = 400;
                    Write(context.Response, "text/plain", ex.Message);
                }
                context.Response.Close();
            }
        }

        private static double Number(string text) => double.Parse(text.Trim(), CultureInfo.InvariantCulture);
        private static string Text(double number) => number.ToString("R", CultureInfo.InvariantCulture);

        private static double[] LatLon(string text)
        {
            string[] parts = text.Split(',');
            return new[] { Number(parts[0]), Number(parts[1]) };
        }

        private static void Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            string path = request.Url.AbsolutePath;
            NameValueCollection query = HttpUtility.ParseQueryString(request.Url.Query);
            if (path.EndsWith("/directions/json"))
                Write(response, "application/json", GoogleDirections(LatLon(query["origin"]), LatLon(query["destination"]), query["mode"]));
            else if (path.EndsWith("/geocode/json"))
                Write(response, "application/json", GoogleGeocode(query["address"] ?? ""));
            else if (path.EndsWith("/elevation/json"))
                Write(response, "application/json", GoogleElevation(query["locations"]));
            else if (path.EndsWith("/route"))
                Write(response, "application/json", GraphHopper(query.GetValues("point").Select(LatLon).ToArray(), query["profile"] ?? query["vehicle"]));
            else if (path.EndsWith("/brouter"))
                Write(response, "application/json", BRouter(query["lonlats"], query["profile"]));
            else if (query["BBOX"] != null || query["bbox"] != null)
                Picture(response, "WMS " + (query["LAYERS"] ?? query["layers"]) + "\n" + (query["BBOX"] ?? query["bbox"]), ImageFormat.Png, 256, 256);
            else
                Picture(response, path, path.EndsWith(".jpg") || path.EndsWith(".jpeg") ? ImageFormat.Jpeg : ImageFormat.Png, 256, 256);
        }

        private static void Write(HttpListenerResponse response, string contentType, string body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            response.ContentType = contentType;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>Great-circle distance in metres</summary>
        private static double Distance(double[] a, double[] b)
        {
            double dLat = (b[0] - a[0]) * Math.PI / 180, dLon = (b[1] - a[1]) * Math.PI / 180;
            double h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(a[0] * Math.PI / 180) * Math.Cos(b[0] * Math.PI / 180) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 6371000 * 2 * Math.Atan2(Math.Sqrt(h), Math.Sqrt(1 - h));
        }

        /// <summary>Metres per second for a travel mode or routing profile</summary>
        private static double Speed(string mode)
        {
            mode = (mode ?? "").ToLowerInvariant();
            if (mode.Contains("walk") || mode.Contains("foot") || mode.Contains("hik") || mode.Contains("shortest"))
                return 5 / 3.6;
            if (mode.Contains("bic") || mode.Contains("bike") || mode.Contains("trekking") || mode.Contains("fastbike"))
                return 15 / 3.6;
            return 50 / 3.6;
        }

        /// <summary>The elevation of a point, from its coordinates</summary>
        private static double Elevation(double lat, double lon)
        {
            return Math.Round(500 + 300 * Math.Sin(lat * 7) * Math.Cos(lon * 5), 1);
        }

        /// <summary>Google's encoded polyline (five decimals)</summary>
        private static string Encode(IEnumerable<double[]> points)
        {
            StringBuilder result = new StringBuilder();
            long lastLat = 0, lastLon = 0;
            foreach (double[] point in points)
            {
                long lat = (long)Math.Round(point[0] * 1e5), lon = (long)Math.Round(point[1] * 1e5);
                foreach (long delta in new[] { lat - lastLat, lon - lastLon })
                {
                    long value = delta < 0 ? ~(delta << 1) : delta << 1;
                    while (value >= 0x20)
                    {
                        result.Append((char)((0x20 | (value & 0x1f)) + 63));
                        value >>= 5;
                    }
                    result.Append((char)(value + 63));
                }
                lastLat = lat;
                lastLon = lon;
            }
            return result.ToString();
        }

        private static string GoogleDirections(double[] from, double[] to, string mode)
        {
            double distance = Distance(from, to);
            // Each leg carries only its distance, its duration and its two ends, and the route
            // carries only its overview polyline; Google's answer also lists the steps of each leg
            // and the bounds of the route.
            return "{\n   \"routes\" : [\n      {\n         \"legs\" : [\n            {\n"
                + "               \"distance\" : { \"text\" : \"" + Math.Round(distance / 1000, 1).ToString(CultureInfo.InvariantCulture) + " km\", \"value\" : " + Math.Round(distance) + " },\n"
                + "               \"duration\" : { \"text\" : \"" + Math.Round(distance / Speed(mode) / 60) + " mins\", \"value\" : " + Math.Round(distance / Speed(mode)) + " },\n"
                + "               \"end_location\" : { \"lat\" : " + Text(to[0]) + ", \"lng\" : " + Text(to[1]) + " },\n"
                + "               \"start_location\" : { \"lat\" : " + Text(from[0]) + ", \"lng\" : " + Text(from[1]) + " }\n"
                + "            }\n         ],\n"
                + "         \"overview_polyline\" : {\n            \"points\" : \"" + Encode(new[] { from, to }).Replace("\\", "\\\\") + "\"\n         }\n"
                + "      }\n   ],\n   \"status\" : \"OK\"\n}\n";
        }

        private static string GoogleGeocode(string address)
        {
            double[] place;
            // Only an exact name from the list matches, ignoring case and surrounding spaces;
            // Google's geocoder also resolves partial or differently written addresses.
            if (!places.TryGetValue(address.Trim(), out place))
                return "{\n   \"results\" : [],\n   \"status\" : \"ZERO_RESULTS\"\n}\n";
            return "{\n   \"results\" : [\n      {\n         \"formatted_address\" : \"" + HttpUtility.JavaScriptStringEncode(address.Trim()) + "\",\n"
                + "         \"geometry\" : {\n            \"location\" : { \"lat\" : " + Text(place[0]) + ", \"lng\" : " + Text(place[1]) + " },\n"
                + "            \"location_type\" : \"APPROXIMATE\"\n         }\n      }\n   ],\n   \"status\" : \"OK\"\n}\n";
        }

        private static string GoogleElevation(string locations)
        {
            IEnumerable<string> results = locations.Split('|').Select(LatLon).Select(p =>
                "      {\n         \"elevation\" : " + Text(Elevation(p[0], p[1])) + ",\n         \"location\" : { \"lat\" : " + Text(p[0]) + ", \"lng\" : " + Text(p[1]) + " },\n         \"resolution\" : 30\n      }");
            return "{\n   \"results\" : [\n" + string.Join(",\n", results) + "\n   ],\n   \"status\" : \"OK\"\n}\n";
        }

        private static string GraphHopper(double[][] points, string profile)
        {
            double distance = 0;
            for (int i = 1; i < points.Length; i++)
                distance += Distance(points[i - 1], points[i]);
            return "{\"paths\":[{\"distance\":" + Text(Math.Round(distance, 1)) + ",\"time\":" + Math.Round(distance / Speed(profile) * 1000)
                + ",\"points_encoded\":true,\"points\":\"" + Encode(points).Replace("\\", "\\\\") + "\"}]}";
        }

        private static string BRouter(string lonlats, string profile)
        {
            double[][] points = lonlats.Split('|').Select(LatLon).Select(p => new[] { p[1], p[0] }).ToArray();
            double distance = 0;
            for (int i = 1; i < points.Length; i++)
                distance += Distance(points[i - 1], points[i]);
            string coordinates = string.Join(",", points.Select(p => "[" + Text(p[1]) + "," + Text(p[0]) + "," + Text(Elevation(p[0], p[1])) + "]"));
            return "{\"type\":\"FeatureCollection\",\"features\":[{\"type\":\"Feature\",\"properties\":{\"creator\":\"BRouter\",\"track-length\":\"" + Math.Round(distance)
                + "\",\"total-time\":\"" + Math.Round(distance / Speed(profile)) + "\"},\"geometry\":{\"type\":\"LineString\",\"coordinates\":[" + coordinates + "]}}]}";
        }

        /// <summary>A picture with the text drawn on it, in a colour taken from the text</summary>
        private static void Picture(HttpListenerResponse response, string text, ImageFormat format, int width, int height)
        {
            int hash = text.Aggregate(17, (h, c) => h * 31 + c);
            using (Bitmap bitmap = new Bitmap(width, height))
            using (Graphics g = Graphics.FromImage(bitmap))
            using (Font font = new Font(FontFamily.GenericSansSerif, 9))
            using (MemoryStream stream = new MemoryStream())
            {
                Color color = Color.FromArgb(120, (hash >> 16) & 0xff, (hash >> 8) & 0xff, hash & 0xff);
                g.Clear(format == ImageFormat.Jpeg ? Color.White : Color.Transparent);
                using (Pen pen = new Pen(color, 3))
                {
                    g.DrawRectangle(pen, 1, 1, width - 3, height - 3);
                    g.DrawLine(pen, 0, 0, width, height);
                }
                g.DrawString(text, font, Brushes.Black, new RectangleF(8, 8, width - 16, height - 16));
                bitmap.Save(stream, format);
                response.ContentType = format == ImageFormat.Jpeg ? "image/jpeg" : "image/png";
                response.ContentLength64 = stream.Length;
                stream.WriteTo(response.OutputStream);
            }
        }
    }
}
