using System;
using System.IO;
using System.Text.RegularExpressions;

namespace Bravebex.HGT
{
    /// <summary>
    ///     Represents an elevation tile from an HGT file.
    /// </summary>
    public class HgtFile : ElevationModel
    {
        private static readonly Regex fileNamePattern =
            new Regex(@"^([SN])(\d{2})([WE])(\d{3})\.[hH][gG][tT](?:\.[zZ][iI][pP])?$");

        private FileStream buffer;
        private readonly int minimumLatitude;
        private readonly int minimumLongitude;
        private readonly int linearResolution;

        /// <summary>
        ///     Initializes a new instance of the HgtFile based on the specified HGT file name.
        /// </summary>
        /// <param name="hgtFileName"></param>
        /// <remarks>
        ///     See http://www2.jpl.nasa.gov/srtm/faq.html for file size and naming conventions.
        /// </remarks>
        public HgtFile(string hgtFileName)
        {
            if (!File.Exists(hgtFileName))
                throw new FileNotFoundException(hgtFileName);

            int cellLat, cellLon;
            // Origin comes only from the file name, e.g. S12W077 gives lat -12 and lon -77.
            if (ParseFilename(hgtFileName, out cellLat, out cellLon))
            {
                minimumLatitude = cellLat;
                minimumLongitude = cellLon;
            }
            else
            {
                throw new Exception("File name " + hgtFileName + " cannot be parsed.");
            }

            var info = new FileInfo(hgtFileName);

            // The file size must be 2 * n * n bytes; a 2,884,802-byte file gives n = 1201.
            var ares = Math.Sqrt(info.Length / 2.0);

            linearResolution = (int)ares;
            if (Math.Abs(ares - linearResolution) > 0.001)
                throw new IOException("Hgt file is not a square array of 16 bit integers.");
            buffer = new FileStream(hgtFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        /// <summary>
        ///     Parses Hgt file names to retrieve the latitude-longitude origin of the file.
        /// </summary>
        /// <param name="filename">Filename to parse.</param>
        /// <param name="lat">Latitude index.</param>
        /// <param name="lon">Longitude index.</param>
        /// <returns>True if filename has valid syntax, false otherwise.</returns>
        public static bool ParseFilename(string filename, out int lat, out int lon)
        {
            filename = Path.GetFileName(filename);
            var m = fileNamePattern.Match(filename);
            if (m.Success)
            {
                lat = int.Parse(m.Groups[2].ToString());
                if (m.Groups[1].ToString()[0] == 'S')
                    lat = -lat;
                lon = int.Parse(m.Groups[4].ToString());
                if (m.Groups[3].ToString()[0] == 'W')
                    lon = -lon;
                return true;
            }
            lat = 0;
            lon = 0;
            return false;
        }

        /// <summary>
        ///     Gets the linear resolution of this tile.
        /// </summary>
        public int LinearResolution
        {
            get { return linearResolution; }
        }

        /// <summary>
        ///     Closes this elevation tile and releases all resources.
        /// </summary>
        public void Close()
        {
            if (buffer != null)
                lock (buffer)
                {
                    buffer.Close();
                    buffer = null;
                }
        }

        /// <summary>
        ///     Gets elevation in meters at the specified position. The method uses a nearest neighbor
        ///     approach for filtering.
        /// </summary>
        /// <param name="lat">Latitude in decimal degrees.</param>
        /// <param name="lon">Longitude in decimal degrees.</param>
        /// <returns>Returns the elevation at the given position.</returns>
        /// <exception cref="DEMException">There was an error getting the elevation.</exception>
        public double GetElevation(double lat, double lon)
        {
            var fractionalLatitude = lat - minimumLatitude;
            var fractionalLongitude = lon - minimumLongitude;
            // Points on the cell edge (fraction 0 or 1) are still accepted.
            if (fractionalLatitude > 1 || fractionalLatitude < 0)
                throw new DEMException(lat, lon, "Latitude outside domain.");
            if (fractionalLongitude > 1 || fractionalLongitude < 0)
                throw new DEMException(lat, lon, "Longitude outside domain.");

            var maximumIndex = linearResolution - 1;

            // Column index is determined by longitude
            var columnIndex = (int)Math.Round(maximumIndex * fractionalLongitude, MidpointRounding.AwayFromZero);

            // Row index is determinted by latitude
            var rowIndex = maximumIndex - (int)Math.Round(maximumIndex * fractionalLatitude, MidpointRounding.AwayFromZero);
            return GetElevation(rowIndex, columnIndex);
        }

        public double GetSimpleElevation(double lat, double lon)
        {
            var fractionalLatitude = lat - minimumLatitude;
            var fractionalLongitude = lon - minimumLongitude;
            if (fractionalLatitude > 1 || fractionalLatitude < 0)
                throw new DEMException(lat, lon, "Latitude outside domain.");
            if (fractionalLongitude > 1 || fractionalLongitude < 0)
                throw new DEMException(lat, lon, "Longitude outside domain.");

            var maximumIndex = linearResolution - 1;

            // Column index is determined by longitude
            var columnIndex = (int)Math.Floor(maximumIndex * fractionalLongitude);

            // Row index is determinted by latitude
            var rowIndex = maximumIndex - (int)Math.Floor(maximumIndex * fractionalLatitude);
            return GetElevation(rowIndex, columnIndex);
        }

        /// <summary>
        ///     Gets elevation in meters at the specified position. The method uses a
        ///     bilinear interpolation function for filtering the height field.
        /// </summary>
        /// <param name="lat">Latitude in decimal degrees.</param>
        /// <param name="lon">Longitude in decimal degrees.</param>
        /// <returns>Returns the elevation at the given position.</returns>
        /// <exception cref="DEMException">There was an error getting the elevation.</exception>
        public double GetBilinearElevation(double lat, double lon)
        {
            var fractionalLatitude = lat - minimumLatitude;
            var fractionalLongitude = lon - minimumLongitude;
            if (fractionalLatitude > 1 || fractionalLatitude < 0)
                throw new DEMException(lat, lon, "Latitude outside domain.");
            if (fractionalLongitude > 1 || fractionalLongitude < 0)
                throw new DEMException(lat, lon, "Longitude outside domain.");

            var maximumIndex = linearResolution - 1;

            // Column index is determined by longitude; on the east edge the last two columns are
            // taken.
            var columnIndex = Math.Min((int)Math.Floor(maximumIndex * fractionalLongitude), maximumIndex - 1);

            // Row index is determinted by latitude; on the north edge the first two rows are taken.
            var rowIndex = Math.Max(maximumIndex - (int)Math.Floor(maximumIndex * fractionalLatitude), 1);

            // The sample above is one row lower in index.
            var rowIndex0 = Math.Max(rowIndex - 1, 0);
            var columnIndex1 = Math.Min(columnIndex + 1, maximumIndex);
            /**
                 * 3   4
                 *   P
                 * 1   2
                 */
            var q11 = GetElevation(rowIndex, columnIndex);
            var q21 = GetElevation(rowIndex, columnIndex1);
            var q12 = GetElevation(rowIndex0, columnIndex);
            var q22 = GetElevation(rowIndex0, columnIndex1);

            var yl = (double)(maximumIndex - rowIndex) / maximumIndex;
            var yu = (double)(maximumIndex - rowIndex0) / maximumIndex;
            var fy = (fractionalLatitude - yl) / (yu - yl);
            var r1 = q11 * (1 - fy) + q12 * fy;
            var r2 = q21 * (1 - fy) + q22 * fy;

            var xl = (double)columnIndex / maximumIndex;
            var xu = (double)columnIndex1 / maximumIndex;
            var fx = (fractionalLongitude - xl) / (xu - xl);

            return r1 * (1 - fx) + r2 * fx;
        }

        /// <summary>
        ///     Gets elevation in meters at the specified position. The method uses a
        ///     bicubic interpolation function for filtering the height field.
        /// </summary>
        /// <param name="lat">Latitude in decimal degrees.</param>
        /// <param name="lon">Longitude in decimal degrees.</param>
        /// <returns>Returns the elevation at the given position.</returns>
        /// <exception cref="DEMException">There was an error getting the elevation.</exception>

        public double GetBicubicElevation(double lat, double lon)
        {
            var fractionalLatitude = lat - minimumLatitude;
            var fractionalLongitude = lon - minimumLongitude;
            if (fractionalLatitude > 1 || fractionalLatitude < 0)
                throw new DEMException(lat, lon, "Latitude outside domain.");
            if (fractionalLongitude > 1 || fractionalLongitude < 0)
                throw new DEMException(lat, lon, "Longitude outside domain.");

            var maximumIndex = linearResolution - 1;

            // Column index is determined by longitude; on the east edge the last two columns are
            // taken.
            var columnIndex = Math.Min((int)Math.Floor(maximumIndex * fractionalLongitude), maximumIndex - 1);
            // Indices are clamped at the edges, so border points repeat edge samples instead of
            // reading the neighbouring cell.
            var columnIndex0 = Math.Max(columnIndex - 1, 0);
            var columnIndex1 = Math.Min(columnIndex + 1, maximumIndex);
            var columnIndex2 = Math.Min(columnIndex + 2, maximumIndex);

            // Row index is determinted by latitude; on the north edge the first two rows are taken.
            var rowIndex = Math.Max(maximumIndex - (int)Math.Floor(maximumIndex * fractionalLatitude), 1);
            var rowIndex1 = Math.Min(rowIndex + 1, maximumIndex);
            var rowIndex0 = Math.Max(rowIndex - 1, 0);
            var rowIndex_1 = Math.Max(rowIndex - 2, 0);

            var neighborhood = new[]
            {
                new double[4],
                new double[4],
                new double[4],
                new double[4]
            };

            // Row 0 of the neighbourhood is the southern row, so the rows run south to north in
            // rising latitude.
            neighborhood[0][0] = GetElevation(rowIndex1, columnIndex0);
            neighborhood[0][1] = GetElevation(rowIndex1, columnIndex);
            neighborhood[0][2] = GetElevation(rowIndex1, columnIndex1);
            neighborhood[0][3] = GetElevation(rowIndex1, columnIndex2);
            neighborhood[1][0] = GetElevation(rowIndex, columnIndex0);
            neighborhood[1][1] = GetElevation(rowIndex, columnIndex);
            neighborhood[1][2] = GetElevation(rowIndex, columnIndex1);
            neighborhood[1][3] = GetElevation(rowIndex, columnIndex2);
            neighborhood[2][0] = GetElevation(rowIndex0, columnIndex0);
            neighborhood[2][1] = GetElevation(rowIndex0, columnIndex);
            neighborhood[2][2] = GetElevation(rowIndex0, columnIndex1);
            neighborhood[2][3] = GetElevation(rowIndex0, columnIndex2);
            neighborhood[3][0] = GetElevation(rowIndex_1, columnIndex0);
            neighborhood[3][1] = GetElevation(rowIndex_1, columnIndex);
            neighborhood[3][2] = GetElevation(rowIndex_1, columnIndex1);
            neighborhood[3][3] = GetElevation(rowIndex_1, columnIndex2);

            var xl = (double)columnIndex / maximumIndex;
            var xu = (double)columnIndex1 / maximumIndex;
            var yl = (double)(maximumIndex - rowIndex) / maximumIndex;
            var yu = (double)(maximumIndex - rowIndex0) / maximumIndex;

            var fx = (fractionalLongitude - xl) / (xu - xl);
            var fy = (fractionalLatitude - yl) / (yu - yl);

            // The outer GetValue interpolates across the rows with fy and the inner one along each
            // row with fx.
            return BicubicInterpolator.GetValue(neighborhood, fy, fx);
        }

        private double GetElevation(int rowIndex, int columnIndex)
        {
            // A zero-size file has no samples and reports 0 instead of reading.
            if (linearResolution == 0)
                return 0;

            lock (buffer)
            {
                var offset = 2 * (rowIndex * linearResolution + columnIndex);
                buffer.Seek(offset, SeekOrigin.Begin);
                // Bytes combine high first into a signed 16-bit sample; -32768 marks a void,
                // which has no elevation.
                short sample = (short)((buffer.ReadByte() << 8) | buffer.ReadByte());
                return sample == short.MinValue ? double.NaN : sample;
            }
        }
    }
}
