/*
 * Serves map tiles to GMap from local SQLite databases that store one tile image per row. The
 * single Instance is created in the static constructor, after the database file list and the
 * current file are set. Each tile request opens a fresh read-only connection to the current file.
 * When a tile is missing, GetTileImage switches the shared current file to each other database in
 * turn until one of them holds the tile, so later requests start from the file that last
 * succeeded.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using System.Drawing.Imaging;
using System.IO;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.Projections;

namespace Bravebex.MapProvider
{
    public class LocusDatabaseProvider : GMapProvider, GCRMapProvider
    {
        #region Properties
        private const string name = @"Locus Database";
        private GMapProvider[] overlays;

        private readonly Guid id = new Guid("CBBC638C-2550-4F1C-92A3-75D2EA8BFFF4");

        /// <summary>
        /// True only when the database folder exists; the individual files are not checked.
        /// </summary>
        public bool IsValid => Directory.Exists(DatabasePath);
        public override Guid Id => id;
        public override string Name => name;
        /// <summary>
        /// Created on first access; the provider is its own single overlay.
        /// </summary>
        public override GMapProvider[] Overlays => overlays ?? (overlays = new[] { this });
        public override PureProjection Projection => MercatorProjection.Instance;
        public double AgeFaktor => 0.01;
        #endregion
        #region Constructors
        private LocusDatabaseProvider()
        {
            RefererUrl = @"https://www.locusmap.eu";
            // Zoom limits 7 to 17 fit the inverted z mapping in GetInternalTileImage, which gives
            // stored levels 10 down to 0.
            MaxZoom = 17;
            MinZoom = 7;
            Copyright = "Jan Beispiel";
        }

        #endregion
        public override PureImage GetTileImage(GPoint pos, int zoom)
        {
            var image = GetInternalTileImage(pos, zoom);
            if (image == null)
            {
                // lastFile is shared by all tile threads; the lock, on an object that never
                // changes, keeps the file switch and the retry consistent.
                lock (fileLock)
                {
                    // The file that has just failed is remembered so the loop skips it. If no file
                    // holds the tile, lastFile stays at the last file tried and null is returned.
                    var newest = lastFile;
                    foreach (var dbFile in dbFiles)
                    {
                        if (dbFile == newest) continue;
                        lastFile = dbFile;
                        // try another file
                        image = GetInternalTileImage(pos, zoom);
                        if (image != null) break;
                    }
                }
            }
            return image;
        }

        public PureImage GetInternalTileImage(GPoint pos, int zoom)
        {
            PureImage ti = null;
            // A new connection is opened for every tile and disposed after the query; Pooling=True
            // in the connection string lets the SQLite library reuse the underlying connections.
            using (var con = Connection)
            {
                using (var cmd = new SQLiteCommand("SELECT image FROM tiles WHERE x = @x AND y = @y AND z = @z;", con))
                {
                    cmd.Parameters.AddWithValue("@x", pos.X);
                    cmd.Parameters.AddWithValue("@y", pos.Y);
                    // Stored z counts down from the highest zoom: map zoom 17 is read as z 0, and
                    // zoom 7 as z 10.
                    cmd.Parameters.AddWithValue("@z", 17 - zoom);
                    using (var reader = cmd.ExecuteReader())
                    {
                        // Only the first matching row is read; no row leaves ti null, which starts
                        // the file fallback in GetTileImage.
                        if (reader.Read())
                        {
                            var tile = GetBytes(reader);
                            ti = TileImageProxy.FromArray(tile, null);
                        }
                    }
                }
                con.Close();
            }
            return ti;
        }

        /// <summary>
        /// Reads the blob in column 0 in 2048-byte chunks until GetBytes returns 0, so a tile of
        /// any size is assembled whole.
        /// </summary>
        protected static byte[] GetBytes(SQLiteDataReader reader)
        {
            var buffer = new byte[2048];
            long fieldOffset = 0;
            using (var stream = new MemoryStream())
            {
                long bytesRead;
                while ((bytesRead = reader.GetBytes(0, fieldOffset, buffer, 0, buffer.Length)) > 0)
                {
                    // Copy the bytes read from the buffer to the MemoryStream
                    var content = new byte[bytesRead];
                    Buffer.BlockCopy(buffer, 0, content, 0, (int)bytesRead);
                    stream.Write(content, 0, content.Length);

                    // Increment the offset so we know where to read from next time
                    fieldOffset += bytesRead;
                }
                return stream.ToArray();
            }
        }

        private string ConnectionString
        {
            get
                {
                    // DatabasePath ends with a backslash, so the file name is appended to it
                    // directly.
                    var file = DatabasePath + lastFile;
                    return
                        $@"Data Source=""{file}"";FailIfMissing=False;Pooling=True;Read Only=True;JournalMode=Persist;Synchronous=Off";
                }
        }

        private SQLiteConnection Connection
        {
            get
            {
                var conn = new SQLiteConnection(ConnectionString);
                conn.Open();
                return conn;
            }
        }

        /// <summary>
        /// lastFile must be set before Instance is built, because the tiles are read from it.
        /// </summary>
        static LocusDatabaseProvider()
        {
            lastFile = @"TopoCH_NW.sqlitedb";
            dbFiles = new[] { lastFile, @"TopoCH_NO.sqlitedb", @"TopoCH_SW.sqlitedb", @"TopoCH_SO.sqlitedb" };
            Instance = new LocusDatabaseProvider();
        }

        protected string DatabasePath
        {
            get
            {
                // The fixed folder is used when it exists; otherwise the GCRouter\LocusMap folder
                // under the common application data directory is used.
                string datenbankPfad = @"C:\Backup\DesireHD-SD\Locus\maps\Topo Schweiz\";
                if (!Directory.Exists(datenbankPfad))
                {
                    // %ALLUSERSPROFILE%\GCRouter\LocusMap\
                    datenbankPfad = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\GCRouter\LocusMap\";
                }
                return datenbankPfad;
            }
        }

        /// <summary>
        /// Shared by all threads; GetTileImage changes it only inside fileLock, while
        /// ConnectionString reads it without the lock.
        /// </summary>
        protected static string lastFile;
        private static readonly object fileLock = new object();
        protected static string[] dbFiles;
        public static readonly LocusDatabaseProvider Instance;
    }
}
