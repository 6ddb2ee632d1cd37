using System;
using System.Collections.Generic;
using System.IO;

namespace Bravebex.HGT
{
    /// <summary>
    ///     An elevation model that uses a mosaic of Hgt files.
    /// </summary>
    public class HgtElevationModel : ElevationModel
    {
        private const int MAX_OPEN_FILES = 25;
        private readonly IDictionary<int, HgtFile> fileMap = new Dictionary<int, HgtFile>();

        private string basePath = @"http://dds.cr.usgs.gov/srtm/version2_1/";

        private readonly IDictionary<int, string> uriMap = new Dictionary<int, string>();

        /// <summary>
        ///     Close all resources opened by this elevation model.
        /// </summary>
        public void Close()
        {
            CloseCore();
        }

        /// <summary>
        /// Closes every file even if some fail; only the last IOException is rethrown, after the
        /// map is cleared.
        /// </summary>
        private void CloseCore()
        {
            var keys = fileMap.Keys;
            IOException e = null;
            foreach (var key in keys)
            {
                var file = fileMap[key];
                if (file != null)
                    try
                    {
                        file.Close();
                    }
                    catch (IOException ex)
                    {
                        e = ex;
                    }
            }
            fileMap.Clear();
            if (e != null)
                throw e;
            return;
        }

        /// <summary>
        ///     Returns the resolution in meters (linear) for the point at the given position.
        /// </summary>
        /// <param name="lat">Latitude coordinate (degrees).</param>
        /// <param name="lon">Longitude coordinate (degrees).</param>
        /// <returns>The resolution in meters.</returns>
        public int GetLinearResolution(double lat, double lon)
        {
            lock (this)
            {
                var hgtFile = GetHgtFile(lat, lon);
                // 0 means no file is known for that cell.
                return hgtFile == null ? 0 : hgtFile.LinearResolution;
            }
        }

        /// <summary>
        ///     Returns the elevation in meters for the given position.
        /// </summary>
        /// <param name="lat">Latitude coordinate (degrees).</param>
        /// <param name="lon">Longitude coordinate (degrees).</param>
        /// <returns>The elevation in meters.</returns>
        public double GetElevation(double lat, double lon)
        {
            lock (this)
            {
                // NaN, no elevation, when no file is registered for the cell.
                return GetHgtFile(lat, lon)?.GetBicubicElevation(lat, lon) ?? double.NaN;
            }
        }

        private HgtFile GetHgtFile(double lat, double lon)
        {
            // Floor maps negative coordinates to the cell to the south-west: -0.5 lies in cell -1.
            var cellLat = (int)Math.Floor(lat);
            var cellLon = (int)Math.Floor(lon);
            var key = GetCellKey(cellLat, cellLon);
            lock (fileMap)
            {
                if (!fileMap.ContainsKey(key))
                {
                    HgtFile file;
                    try
                    {
                        if (!uriMap.ContainsKey(key))
                            return null;

                        file = new HgtFile(uriMap[key]);

                        // When the limit is reached all open files are closed at once, not only
                        // the oldest; errors from closing are ignored.
                        if (fileMap.Count >= MAX_OPEN_FILES)
                            try
                            {
                                CloseCore();
                            }
                            catch (IOException)
                            {
                            }

                        fileMap[key] = file;
                    }
                    catch (IOException ex)
                    {
                        throw new DEMException(lat, lon, ex.Message, ex);
                    }
                }
                return fileMap[key];
            }
        }

        /// <summary>
        ///     Gets or sets the base path for the elevation model. If a base path has already been specified,
        ///     this property can be used to change the base path.
        /// </summary>
        public string BasePath
        {
            get { return basePath; }
            set
            {
                basePath = value;
                // Setting the path adds files to the existing map; entries from an earlier path
                // stay.
                SearchFiles(value);
            }
        }

        /// <summary>
        ///     Gets the path to a tile by latitude-longitude index.
        /// </summary>
        /// <param name="lat">Latitude (southern) coordinate of the tile.</param>
        /// <param name="lon">Longitude (western) coordinate of the tile.</param>
        /// <returns>Path to the tile in the namespace of the resource stream.</returns>
        public string GetTileFilename(int lat, int lon)
        {
            return uriMap[GetCellKey(lat, lon)];
        }

        /// <summary>
        ///     Sets the path to a tile by latitude-longitude index.
        /// </summary>
        /// <param name="lat">Latitude (southern) coordinate of the tile.</param>
        /// <param name="lon">Longitude (western) coordinate of the tile.</param>
        /// <param name="filename">Path to the tile in the namespace of the resource stream.</param>
        public void SetTileFilename(int lat, int lon, string filename)
        {
            uriMap[GetCellKey(lat, lon)] = filename;
        }

        /// <summary>
        ///     Determines if a tile exists at the given position.
        /// </summary>
        /// <param name="lat">Latitude (southern) coordinate of the tile.</param>
        /// <param name="lon">Longitude (western) coordinate of the tile.</param>
        /// <returns>
        ///     <c>true</c> if a tile exists in that position, <c>false</c> otherwise.
        /// </returns>
        public bool HasTile(int lat, int lon)
        {
            return uriMap.ContainsKey(GetCellKey(lat, lon));
        }

        /// <summary>
        ///     Searches for data files in the resource stream.
        /// </summary>
        /// <param name="dir"></param>
        private void SearchFiles(string dir)
        {
            if (!Directory.Exists(dir))
            {
                return;
            }
            var info = new DirectoryInfo(dir);

            var fileInfos = info.GetFiles("*.hgt");
            Array.Sort(fileInfos, (x, y) => StringComparer.OrdinalIgnoreCase.Compare(x.Name, y.Name));
            foreach (var file in fileInfos)
            {
                int cellLat, cellLon;
                // Files are sorted by name and the first file found for a cell wins, so duplicates
                // later in the search are ignored.
                if (HgtFile.ParseFilename(file.Name, out cellLat, out cellLon))
                    if (!HasTile(cellLat, cellLon))
                        SetTileFilename(cellLat, cellLon, file.FullName);
            }

            var dirInfos = info.GetDirectories();
            Array.Sort(dirInfos, (x, y) => StringComparer.OrdinalIgnoreCase.Compare(x.Name, y.Name));
            foreach (var dirInfo in dirInfos)
                if (!dirInfo.FullName.ToLower().EndsWith("disa"))
                    SearchFiles(dirInfo.FullName);
        }

        private static int GetCellKey(int cellLat, int cellLon)
        {
            // Lat shifted to 0..180 goes in the upper 16 bits and lon shifted to 0..360 in the
            // lower; N47 E008 gives (137 << 16) + 188.
            return ((cellLat + 90) << 16) + (cellLon + 180);
        }

        public string GetInfo()
        {
            return BasePath;
        }
    }
}
