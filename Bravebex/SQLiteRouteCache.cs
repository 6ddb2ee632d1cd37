/*
 * Stores computed routes in a SQLite file and finds them again by start and end coordinates,
 * travel mode and an options number. The constructor creates the folder and, when the file is
 * absent, the Route table with an index over the lookup columns. Each public method opens its own
 * connection through the Connection property, runs its statement and closes it. StartTransaction
 * lends a caller an open transaction that the static InsertRoute can join and that
 * CommitTransaction ends together with its connection. Coordinates are stored and matched after
 * rounding to five decimals, so points that round alike share an entry.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Data.Common;
using System.IO;
using GMap.NET;
using System.Globalization;
using Bravebex;
namespace Bravebex
{
	public class SQLiteRouteCache
	{

        /// <summary>
        /// Path of the SQLite file; its folder is created by CreateDatabase if missing.
        /// </summary>
        public readonly string databasePath;

        public SQLiteRouteCache(string databasePath)
        {
            this.databasePath = databasePath;
            // Runs at construction so that later inserts and queries find the Route table in a new
            // file.
            CreateDatabase();
        }


        #region Datenbank-Funktionen
        /// <summary>
        /// Creates an empty database file.
        /// </summary>
        private void CreateDatabase()
        {
            // GetDirectoryName yields an empty string for a bare file name, in which case the file
            // goes in the working directory and no folder is created.
            string root = Path.GetDirectoryName(databasePath);
            if (!String.IsNullOrEmpty(root) && !Directory.Exists(root))
            {
                Directory.CreateDirectory(root);
            }

            // The schema is only written for a new file; an existing file is opened as it is,
            // without running these statements.
            if (!File.Exists(databasePath))
            {
                try
                {
                    // Opening with FailIfMissing=False creates the empty file, and the statements
                    // below then fill it.
                    using (SQLiteConnection conn = Connection)
                    {
                        using (DbTransaction tr = conn.BeginTransaction())
                        {
                            try
                            {
                                using (DbCommand cmd = conn.CreateCommand())
                                {
                                    cmd.Transaction = tr;
                                    // Both statements run in one command; the index covers the
                                    // same six columns that GetRoute matches on.
                                    cmd.CommandText = "CREATE TABLE IF NOT EXISTS " +
                                        "Route (id INTEGER NOT NULL PRIMARY KEY, startLat REAL NOT NULL, startLon REAL NOT NULL, endLat REAL NOT NULL, endLon REAL NOT NULL, travelMode INTEGER NOT NULL, polyLine VARCHAR(4000), distance REAL, duration REAL, options INTEGER, creationDate INTEGER NOT NULL );" +
                                        "CREATE INDEX IF NOT EXISTS IndexOfRoutes On Route (startLat, startLon, endLat, endLon, travelMode, options);";
                                    cmd.ExecuteNonQuery();
                                }
                                tr.Commit();
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine("CreateEmptyDB: " + ex);
                                // Rolls back so a half-made schema is not kept; any error from
                                // opening the file lands in the outer catch and is dropped, so the
                                // constructor does not throw.
                                tr.Rollback();
                            }
                        }
                        conn.Close();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        private string ConnectionString
        {
            // The path is quoted so spaces in it do not break parsing, and FailIfMissing=False
            // lets Open create the file.
            get { return string.Format(CultureInfo.InvariantCulture, "Data Source=\"{0}\";FailIfMissing=False;Pooling=True;JournalMode=Persist;Synchronous=Off", databasePath); }
        }

        private SQLiteConnection Connection
        {
            get
            {
                // Every read of this property opens a new connection, which the caller owns and
                // must close or dispose.
                var ret = new SQLiteConnection(ConnectionString);
                ret.Open();
                return ret;
            }
        }

        public DbTransaction StartTransaction()
        {
            // The opened connection is reachable only through the returned transaction, so the
            // caller must finish with CommitTransaction to close it.
            return Connection.BeginTransaction();
        }

        public void CommitTransaction(DbTransaction tr)
        {
            // The connection is taken first because the transaction is disposed before the
            // connection is closed.
            DbConnection connection = tr.Connection;
            tr.Commit();
            tr.Dispose();
            connection.Close();
            connection.Dispose();
        }

        public void InsertRoute(double startLat, double startLon, double endLat, double endLon, TRAVEL_MODE travelMode, string polyLine, double distance, double duration, int options)
        {
            // Serializes inserts made through this instance; other instances or processes writing
            // the same file are not covered.
            lock (this)
            {
                using (SQLiteConnection conn = Connection)
                {
                    try
                    {
                        using (DbTransaction tr = conn.BeginTransaction())
                        {
                            InsertRoute(tr, startLat, startLon, endLat, endLon, (int)travelMode, polyLine, distance, duration, options);
                            tr.Commit();
                        }
                    }
                    catch (Exception)
                    {
                        // After a failed first attempt, waits 50 ms and tries once more on the
                        // same connection; if that also fails, the exception reaches the caller.
                        System.Threading.Thread.Sleep(50);
                        using (DbTransaction tr = conn.BeginTransaction())
                        {
                            InsertRoute(tr, startLat, startLon, endLat, endLon, (int)travelMode, polyLine, distance, duration, options);
                            tr.Commit();
                        }
                    }
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Writes one row inside the given transaction without committing; the caller commits, as
        /// both the instance InsertRoute and CommitTransaction do.
        /// </summary>
        public static void InsertRoute(DbTransaction tr, double startLat, double startLon, double endLat, double endLon, int routeType, string polyLine, double distance, double duration, int options)
        {
            // Distance keeps one decimal with halves rounded up in size, e.g. 12.25 becomes 12.3,
            // while duration uses Math.Round's default to-even rule, so 90.5 becomes 90 and 91.5
            // becomes 92.
            distance = Math.Round(distance, 1, MidpointRounding.AwayFromZero);
            duration = Math.Round(duration);

            using (DbCommand command = tr.Connection.CreateCommand())
            {
                command.Transaction = tr;
                // creationDate is filled by SQLite from its current UTC time, which CleanUpDB
                // compares against.
                command.CommandText = "INSERT INTO" +
                                      " Route(startLat, startLon, endLat, endLon, travelMode, polyLine, distance, duration, options, creationDate)" +
                                      " VALUES(@p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, datetime('now'))";
                // Coordinates are passed as invariant five-decimal text, e.g. 48.123456 becomes
                // "48.12346", which the REAL column stores as a number; GetRoute formats its
                // search values the same way so they compare equal.
                command.Parameters.Add(new SQLiteParameter("@p1", startLat.ToString("f5", CultureInfo.InvariantCulture)));
                command.Parameters.Add(new SQLiteParameter("@p2", startLon.ToString("f5", CultureInfo.InvariantCulture)));
                command.Parameters.Add(new SQLiteParameter("@p3", endLat.ToString("f5", CultureInfo.InvariantCulture)));
                command.Parameters.Add(new SQLiteParameter("@p4", endLon.ToString("f5", CultureInfo.InvariantCulture)));
                command.Parameters.Add(new SQLiteParameter("@p5", routeType));
                command.Parameters.Add(new SQLiteParameter("@p6", polyLine));
                command.Parameters.Add(new SQLiteParameter("@p7", distance));
                command.Parameters.Add(new SQLiteParameter("@p8", duration));
                command.Parameters.Add(new SQLiteParameter("@p9", options));
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns the route whose endpoints, travel mode and options match after five-decimal
        /// rounding, or null when none does.
        /// </summary>
        public GCRoute GetRoute(PointLatLng from, PointLatLng to, TRAVEL_MODE travelMode, int options)
        {
            string polyLine = null;
            double duration = 0;
            using (SQLiteConnection conn = Connection)
            {
                using (SQLiteCommand command = new SQLiteCommand("SELECT polyLine, duration FROM Route WHERE startLat = @startLat AND startLon = @startLon AND endLat = @endLat AND endLon = @endLon AND travelMode = @travelMode AND options = @options ;", conn))
                {
                    command.Parameters.Add(new SQLiteParameter("@startLat", from.Lat.ToString("f5", CultureInfo.InvariantCulture)));
                    command.Parameters.Add(new SQLiteParameter("@startLon", from.Lng.ToString("f5", CultureInfo.InvariantCulture)));
                    command.Parameters.Add(new SQLiteParameter("@endLat", to.Lat.ToString("f5", CultureInfo.InvariantCulture)));
                    command.Parameters.Add(new SQLiteParameter("@endLon", to.Lng.ToString("f5", CultureInfo.InvariantCulture)));
                    command.Parameters.Add(new SQLiteParameter("@travelMode", (int)travelMode));
                    command.Parameters.Add(new SQLiteParameter("@options", options));
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        // Only the first matching row is read; inserts do not check for an
                        // existing entry, so several rows may match.
                        if (reader.Read())
                        {
                            polyLine = reader.GetString(0);
                            duration = reader.GetDouble(1);
                        }
                    }
                }
                conn.Close();
            }
            // Stays null when no row matched, which callers see as a cache miss.
            GCRoute route = null;
            if (polyLine != null)
            {
                route = new GCRoute(from, to, travelMode, polyLine, duration);
            }
            return route;
        }

        /// <summary>
        /// Returns every route whose start and end both lie inside the box from fromLat/fromLon to
        /// toLat/toLon; the from values must be the smaller ones or nothing matches.
        /// </summary>
        public IList<GCRoute> GetRoutes(double fromLat, double fromLon, double toLat, double toLon, TRAVEL_MODE travelMode, int options)
        {
            IList<GCRoute> routes = new List<GCRoute>();
            using (SQLiteConnection conn = Connection)
            {
                using (SQLiteCommand command = new SQLiteCommand("SELECT startLat, startLon, endLat, endLon, polyLine, duration FROM Route WHERE startLat >= @fromLat AND startLat <= @toLat AND startLon >= @fromLon AND startLon <= @toLon AND endLat >= @fromLat AND endLat <= @toLat AND endLon >= @fromLon AND endLon <= @toLon AND travelMode = @travelMode AND options = @options ;", conn))
                {
                    // Unlike GetRoute, the bounds are passed as raw doubles, since a range test
                    // needs no rounding to match.
                    command.Parameters.Add(new SQLiteParameter("@fromLat", fromLat));
                    command.Parameters.Add(new SQLiteParameter("@fromLon", fromLon));
                    command.Parameters.Add(new SQLiteParameter("@toLat", toLat));
                    command.Parameters.Add(new SQLiteParameter("@toLon", toLon));
                    command.Parameters.Add(new SQLiteParameter("@travelMode", (int)travelMode));
                    command.Parameters.Add(new SQLiteParameter("@options", options));
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // A row that fails to read or build is skipped, so the list holds only
                            // the routes that could be built.
                            try
                            {
                                double startLat = reader.GetDouble(0);
                                double startLon = reader.GetDouble(1);
                                double endLat = reader.GetDouble(2);
                                double endLon = reader.GetDouble(3);
                                string polyLine = reader.GetString(4);
                                double duration = reader.GetDouble(5);
                                // The travel mode comes from the argument rather than the row,
                                // which is equal anyway because the query filters on it.
                                GCRoute route = new GCRoute(new PointLatLng(startLat, startLon), new PointLatLng(endLat, endLon), travelMode, polyLine, duration);
                                routes.Add(route);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                conn.Close();
            }
            return routes;
        }

        /// <summary>
        /// Deletes old route entries in the database.
        /// </summary>
        /// <param name="maxTage">maximales Alter in Tage</param>
        /// <returns>Number of deleted rows.</returns>
        public int CleanUpDB(int maxTage)
        {
            // The cutoff is built from UTC, as creationDate is; maxTage of 0 sets the cutoff to now
            // and removes every row written before it.
            DateTime minDate = DateTime.UtcNow.Subtract(new TimeSpan(maxTage, 0, 0, 0));
            int deletedRows = 0;
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection())
                {
                    conn.ConnectionString = ConnectionString;
                    conn.Open();
                    using (DbCommand command = conn.CreateCommand())
                    {
                        // The "s" format gives an ISO 8601 text with a T between date and time;
                        // datetime() rewrites it into the same space-separated form that
                        // datetime('now') stored, so the text comparison orders correctly.
                        command.CommandText = "DELETE FROM Route WHERE creationDate < datetime(@minDate)";
                        command.Parameters.Add(new SQLiteParameter("@minDate", minDate.ToString("s", CultureInfo.InvariantCulture)));
                        deletedRows = command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception)
            {
            }
            // Stays 0 when opening or deleting fails, since that error is dropped.
            return deletedRows;
        }

        /// <summary>
        /// Deletes with the same box, travel mode and options test as GetRoutes and returns the
        /// number of rows removed, or 0 after any error.
        /// </summary>
        public int DeleteRoutes(double fromLat, double fromLon, double toLat, double toLon, TRAVEL_MODE travelMode, int options)
        {
            int deletedRows = 0;
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection())
                {
                    conn.ConnectionString = ConnectionString;
                    conn.Open();
                    using (DbCommand command = conn.CreateCommand())
                    {
                        string cmdText = "DELETE FROM Route WHERE startLat >= @fromLat AND startLat <= @toLat AND startLon >= @fromLon AND startLon <= @toLon AND endLat >= @fromLat AND endLat <= @toLat AND endLon >= @fromLon AND endLon <= @toLon AND travelMode = @travelMode AND options = @options ;";
                        command.CommandText = cmdText;
                        command.Parameters.Add(new SQLiteParameter("@fromLat", fromLat));
                        command.Parameters.Add(new SQLiteParameter("@fromLon", fromLon));
                        command.Parameters.Add(new SQLiteParameter("@toLat", toLat));
                        command.Parameters.Add(new SQLiteParameter("@toLon", toLon));
                        command.Parameters.Add(new SQLiteParameter("@travelMode", (int)travelMode));
                        command.Parameters.Add(new SQLiteParameter("@options", options));
                        deletedRows = command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception)
            {
            }
            return deletedRows;
        }
        #endregion
    }
}
