// Stand-in for GMap.NET (see Geometry.cs): tile images, the tile cache in a SQLite file with
// GMap.NET's tables, and GMaps, which takes tiles from the cache or else from the provider.
using System;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using GMap.NET.CacheProviders;
using GMap.NET.MapProviders;

namespace GMap.NET
{
    public abstract class PureImage : IDisposable
    {
        public MemoryStream Data;

        public abstract void Dispose();
    }

    public abstract class PureImageProxy
    {
        public abstract PureImage FromArray(byte[] data, float? alpha = null);
    }

    public interface PureImageCache
    {
        bool PutImageToCache(byte[] tile, int type, GPoint pos, int zoom);
        PureImage GetImageFromCache(int type, GPoint pos, int zoom);
    }

    public class GMaps
    {
        public static GMaps Instance { get; } = new GMaps();

        private PureImageCache primaryCache;

        public bool CacheOnIdleRead { get; set; } = true;

        /// <summary>
        /// The tile cache; by default under the user's local application data.
        /// </summary>
        public PureImageCache PrimaryCache
        {
            get
            {
                return primaryCache ?? (primaryCache = new SQLitePureImageCache(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GMap.NET")));
            }
            set
            {
                primaryCache = value;
            }
        }

        /// <summary>
        /// The tile from the cache, else from the provider, which then goes into the cache. Null when neither has it.
        /// </summary>
        public PureImage GetImageFrom(GMapProvider provider, GPoint pos, int zoom, out Exception result)
        {
            result = null;
            try
            {
                // This stub always reads the file cache first; GMap.NET first checks its in-memory
                // tile cache and its access mode, which can be cache only or server only.
                PureImage image = PrimaryCache.GetImageFromCache(provider.DbId, pos, zoom);
                if (image == null)
                {
                    image = provider.GetTileImage(pos, zoom);
                    if (image != null && image.Data != null)
                        PrimaryCache.PutImageToCache(image.Data.ToArray(), provider.DbId, pos, zoom);
                }
                return image;
            }
            catch (Exception ex)
            {
                result = ex;
                return null;
            }
        }
    }
}

namespace GMap.NET.WindowsForms
{
    /// <summary>A tile decoded into a System.Drawing image.</summary>
    public class GMapImage : PureImage
    {
        public Image Img;

        public override void Dispose()
        {
            Img?.Dispose();
            Img = null;
            Data?.Dispose();
        }
    }

    public class GMapImageProxy : PureImageProxy
    {
        public static readonly GMapImageProxy Instance = new GMapImageProxy();

        /// <returns>the decoded image, or null when the bytes are no image</returns>
        public override PureImage FromArray(byte[] data, float? alpha = null)
        {
            try
            {
                MemoryStream stream = new MemoryStream(data);
                return new GMapImage { Img = Image.FromStream(stream), Data = stream };
            }
            catch (ArgumentException)
            {
                return null;
            }
        }
    }
}

namespace GMap.NET.CacheProviders
{
    /// <summary>
    /// Tiles in a SQLite file (db) with GMap.NET's tables Tiles(id, X, Y, Zoom, Type, CacheTime) and
    /// TilesData(id, Tile); deleting a tile deletes its data.
    /// </summary>
    public class SQLitePureImageCache : PureImageCache
    {
        public string db;

        public SQLitePureImageCache(string cacheLocation)
        {
            string folder = Path.Combine(cacheLocation, "TileDBv5", "en");
            Directory.CreateDirectory(folder);
            db = Path.Combine(folder, "Data.gmdb");
            using (SQLiteConnection connection = Open())
            using (SQLiteCommand command = new SQLiteCommand(
                "CREATE TABLE IF NOT EXISTS Tiles (id INTEGER NOT NULL PRIMARY KEY, X INTEGER NOT NULL, Y INTEGER NOT NULL, Zoom INTEGER NOT NULL, Type UNSIGNED INTEGER NOT NULL, CacheTime DATETIME);" +
                "CREATE INDEX IF NOT EXISTS IndexOfTiles ON Tiles (X, Y, Zoom, Type);" +
                "CREATE TABLE IF NOT EXISTS TilesData (id INTEGER NOT NULL PRIMARY KEY CONSTRAINT fk_Tiles_id REFERENCES Tiles(id) ON DELETE CASCADE, Tile BLOB NULL);" +
                "CREATE TRIGGER IF NOT EXISTS fkdc_TilesData_id_Tiles_id BEFORE DELETE ON Tiles FOR EACH ROW BEGIN DELETE FROM TilesData WHERE TilesData.id = OLD.rowid; END;", connection))
            {
                command.ExecuteNonQuery();
            }
        }

        private SQLiteConnection Open()
        {
            SQLiteConnection connection = new SQLiteConnection("Data Source=\"" + db + "\";Pooling=False");
            connection.Open();
            return connection;
        }

        /// <summary>
        /// Here the method returns true or lets the SQLite error propagate; GMap.NET's cache
        /// catches a failed write and returns false.
        /// </summary>
        public bool PutImageToCache(byte[] tile, int type, GPoint pos, int zoom)
        {
            using (SQLiteConnection connection = Open())
            using (SQLiteTransaction transaction = connection.BeginTransaction())
            {
                SQLiteCommand command = new SQLiteCommand("INSERT INTO Tiles(X, Y, Zoom, Type, CacheTime) VALUES(@x, @y, @zoom, @type, @time)", connection, transaction);
                command.Parameters.AddWithValue("@x", pos.X);
                command.Parameters.AddWithValue("@y", pos.Y);
                command.Parameters.AddWithValue("@zoom", zoom);
                command.Parameters.AddWithValue("@type", type);
                command.Parameters.AddWithValue("@time", DateTime.Now);
                command.ExecuteNonQuery();
                command = new SQLiteCommand("INSERT INTO TilesData(id, Tile) VALUES(last_insert_rowid(), @tile)", connection, transaction);
                command.Parameters.AddWithValue("@tile", tile);
                command.ExecuteNonQuery();
                transaction.Commit();
            }
            return true;
        }

        public PureImage GetImageFromCache(int type, GPoint pos, int zoom)
        {
            using (SQLiteConnection connection = Open())
            using (SQLiteCommand command = new SQLiteCommand("SELECT Tile FROM TilesData WHERE id = (SELECT id FROM Tiles WHERE X=@x AND Y=@y AND Zoom=@zoom AND Type=@type ORDER BY CacheTime DESC LIMIT 1)", connection))
            {
                command.Parameters.AddWithValue("@x", pos.X);
                command.Parameters.AddWithValue("@y", pos.Y);
                command.Parameters.AddWithValue("@zoom", zoom);
                command.Parameters.AddWithValue("@type", type);
                byte[] tile = command.ExecuteScalar() as byte[];
                return tile == null ? null : GMapProvider.TileImageProxy.FromArray(tile);
            }
        }
    }
}
