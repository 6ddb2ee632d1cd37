/*
 * Caches elevation samples in a SQLite file. The constructor makes the folder and table. Inserts
 * add rows one at a time or as a batch in one transaction, and GetElevations reads back every row
 * inside a latitude/longitude box. Apart from the StartTransaction/CommitTransaction pair, each
 * public call opens its own connection through the Connection property and closes it before
 * returning, so no connection is shared between calls. Writes are serialized on the instance lock;
 * reads are not.
 */
using GMap.NET.Internals;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Diagnostics.Eventing.Reader;
using System.Globalization;
using System.IO;
using System.Threading;

namespace Bravebex
{
    public class SQLiteElevationCache
    {
        /// <summary>
        /// Path of the SQLite file, fixed at construction and used by ConnectionString for every
        /// connection.
        /// </summary>
        public readonly string databasePath;

        public SQLiteElevationCache(string databasePath)
        {
            this.databasePath = databasePath;
            // Runs on construction so the folder and table exist before any insert or query.
            CreateDatabase();
        }

        private void CreateDatabase()
        {
            string directory = Path.GetDirectoryName(databasePath);
            // An empty directory part means the path is a bare file name, so no folder is created.
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // The table is created only when the file does not exist yet; an existing file is used
            // as it is.
            if (!File.Exists(databasePath))
            {
                // Create database
                try
                {
                    // Getting Connection opens the connection, which is what creates the new
                    // database file.
                    using (SQLiteConnection conn = this.Connection)
                    {
                        using (DbTransaction transaction = conn.BeginTransaction())
                        {
                            try
                            {
                                using (DbCommand cmd = conn.CreateCommand())
                                {
                                    cmd.Transaction = transaction;
                                    cmd.CommandText = "CREATE TABLE IF NOT EXISTS elevation (lat REAL NOT NULL, lon REAL NOT NULL, elevation REAL NOT NULL, resolution REAL, source TEXT, gpxsource TEXT );";
                                    cmd.ExecuteNonQuery();
                                }
                                transaction.Commit();
                            }
                            catch (Exception ee)
                            {
                                Console.WriteLine("CreateEmptyDB: " + ee);
                                // A failed CREATE is logged and rolled back instead of thrown, so
                                // construction still completes.
                                transaction.Rollback();
                            }
                        }
                        conn.Close();
                    }
                }
                catch (Exception ee)
                {
                }
            }
        }

        private string ConnectionString
        {
            get
            {
                // Quoting the path keeps spaces or semicolons in it from splitting the connection
                // string. Pooling lets this class's frequent open and close calls reuse
                // connections.
                return string.Format(CultureInfo.InvariantCulture, "Data Source=\"{0}\";Mode=ReadWriteCreate;Pooling=True;JournalMode=Persist;Synchronous=Off", databasePath);
            }
        }

        private SQLiteConnection Connection
        {
            get
            {
                // Each access returns a new, already opened connection that the caller owns and
                // must close or dispose.
                SQLiteConnection connection = new SQLiteConnection(ConnectionString);
                connection.Open();
                return connection;
            }
        }

        public DbTransaction StartTransaction()
        {
            // The connection opened here stays open until CommitTransaction closes it, so every
            // call must be followed by CommitTransaction with the returned transaction.
            return Connection.BeginTransaction();
        }
        public void CommitTransaction(DbTransaction tr)
        {
            // Captured first so the connection can still be closed after the transaction is
            // disposed.
            var cnx = tr.Connection;
            try
            {
                tr.Commit();
            }
            finally
            {
                // Runs even if Commit throws, so the connection opened by StartTransaction is
                // released in every case.
                tr.Dispose();
                cnx.Close();
                cnx.Dispose();
            }
        }

        /// <summary>
        /// Stores one sample in its own transaction. Any exception from the first attempt triggers
        /// one retry on the same connection after 50 ms, and an exception from the retry reaches
        /// the caller.
        /// </summary>
        public void InsertElevation(double lat, double lon, double elevation, double resolution, string source)
        {
            // Serializes writers that share this instance; other instances or processes using the
            // same file are not covered.
            lock (this)
            {
                using (SQLiteConnection conn = this.Connection)
                {
                    try
                    {
                        using (DbTransaction tr = conn.BeginTransaction())
                        {
                            InsertElevation(tr, lat, lon, elevation, resolution, source);
                            tr.Commit();
                        }
                    }
                    catch (Exception e)
                    {
                        Thread.Sleep(50); // Just in case another thread writes simultaneously
                        using (DbTransaction tr = conn.BeginTransaction())
                        {
                            InsertElevation(tr, lat, lon, elevation, resolution, source);
                            tr.Commit();
                        }
                    }
                    conn.Close();
                }
            }
        }
        /// <summary>
        /// Stores all samples in one transaction with a single commit. Commit runs only after every
        /// row is inserted, so an exception leaves the whole batch uncommitted and propagates, with
        /// no retry. An empty sequence commits an empty transaction.
        /// </summary>
        public void InsertElevations(IEnumerable<LocationElevation> locationElevations, string source)
        {
            lock (this)
            {
                using (SQLiteConnection conn = this.Connection)
                {
                    using (DbTransaction tr = conn.BeginTransaction())
                    {
                        foreach (var le in locationElevations)
                        {
                            InsertElevation(tr, le.Lat, le.Lon, le.Elevation, le.Resolution, source);
                        }
                        tr.Commit();
                    }
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Lat and lon are stored as text rounded to five decimals (12.3456789 becomes "12.34568"),
        /// elevation and resolution to one. The text uses the invariant culture, so the REAL columns
        /// store numbers under any culture.
        /// </summary>
        protected static void InsertElevation(DbTransaction tr, double lat, double lon, double elevation, double resolution, string source)
        {
            using (DbCommand cmd = tr.Connection.CreateCommand())
            {
                cmd.Transaction = tr;
                cmd.CommandText = "INSERT INTO elevation(lat, lon, elevation, resolution, source) VALUES(@p1, @p2, @p3, @p4, @p5)";
                cmd.Parameters.Add(new SQLiteParameter("@p1", lat.ToString("f5", CultureInfo.InvariantCulture)));
                cmd.Parameters.Add(new SQLiteParameter("@p2", lon.ToString("f5", CultureInfo.InvariantCulture)));
                cmd.Parameters.Add(new SQLiteParameter("@p3", elevation.ToString("f1", CultureInfo.InvariantCulture)));
                cmd.Parameters.Add(new SQLiteParameter("@p4", resolution.ToString("f1", CultureInfo.InvariantCulture)));
                cmd.Parameters.Add(new SQLiteParameter("@p5", source));
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns every row with fromLat &lt;= lat &lt;= toLat and fromLon &lt;= lon &lt;= toLon,
        /// bounds included. For example, the box 10..11 by 20..21 matches a row at (10.0, 20.5). If
        /// fromLat is greater than toLat, or fromLon is greater than toLon, the box matches nothing
        /// and the list is empty. Nothing is merged, so a point inserted twice comes back twice.
        /// </summary>
        public IList<LocationElevation> GetElevations(double fromLat, double fromLon, double toLat, double toLon)
        {
            IList<LocationElevation> locs = new List<LocationElevation>();
            using (SQLiteConnection conn = this.Connection)
            {
                // This read does not take the instance lock, so it can run while a write on
                // another thread is in progress.
                using (SQLiteCommand cmd = new SQLiteCommand(
                    "SELECT lat, lon, elevation, resolution FROM elevation WHERE lat >= @fromLat AND lat <= @toLat AND lon >= @fromLon AND lon <= @toLon ;",
                   conn
                ))
                {
                    cmd.Parameters.AddWithValue("@fromLat", fromLat);
                    cmd.Parameters.AddWithValue("@fromLon", fromLon);
                    cmd.Parameters.AddWithValue("@toLat", toLat);
                    cmd.Parameters.AddWithValue("@toLon", toLon);
                    using (SQLiteDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Rows whose columns fail to read as doubles are dropped silently
                            // instead of ending the query.
                            try
                            {
                                double lat = reader.GetDouble(0);
                                double lon = reader.GetDouble(1);
                                double elevation = reader.GetDouble(2);
                                double resolution = reader.GetDouble(3);
                                LocationElevation l = new LocationElevation(lat, lon, elevation, resolution);
                                locs.Add(l);
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                    }
                }
                conn.Close();
            }
            return locs;
        }
    }
}
