/*
 * Reads caches and their child waypoints from a SQLite cache database and offers small SQL
 * helpers. ReadWaypoints opens the file read-only and loads the Caches rows that meet an optional
 * SQL condition. If asked, it then loads the rows of the Waypoints table whose parent meets the
 * same condition, filtered by type abbreviation. Through the Text and Flag helpers, null columns
 * become empty text or false, and a null rating becomes 1.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using ch.taldevik.GPXLib;

namespace Bravebex
{
    /// <summary>
    /// Liest aus einer GSAK Datenbank (sqlite.db3).
    /// </summary>
    public static class GSAKReader
    {
        /// <summary>
        /// Die Caches der Datenbank, die dem Filter (GSAK-SQL über die Tabelle Caches, leer für alle) genügen, und deren
        /// übrige Waypoints, soweit additionalWaypoints ihren Typ nennt ("*" für alle, wie GPXReader.AdditionalWaypoints).
        /// </summary>
        /// <exception cref="SQLiteException">die Datenbank fehlt oder der Filter ist kein gültiges SQL</exception>
        public static Waypoints ReadWaypoints(string dbFile, string filter, string additionalWaypoints)
        {
            Waypoints waypoints = new Waypoints();
            // The filter is added as plain SQL text and reused in the subquery below, so both
            // queries see the same caches.
            string where = string.IsNullOrWhiteSpace(filter) ? "" : " WHERE " + filter;
            // FailIfMissing makes a missing file throw instead of creating an empty database.
            using (SQLiteConnection conn = new SQLiteConnection(string.Format("Data Source=\"{0}\";FailIfMissing=True;Read Only=True", dbFile)))
            {
                conn.Open();
                using (SQLiteCommand command = new SQLiteCommand("SELECT Code, Name, SmartName, CacheType, Container, Difficulty, Terrain, Latitude, Longitude, Found, Archived, TempDisabled FROM Caches" + where, conn))
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Column indices follow the SELECT list: 0 is the code, 7 the latitude and
                        // 8 the longitude. The name column fills both text arguments.
                        Waypoint wp = new Waypoint(reader.GetString(0), reader.GetDouble(7), reader.GetDouble(8), Text(reader, 1), Text(reader, 1), Waypoint.WaypointTypeFromString(Text(reader, 3)))
                        {
                            SmartName = Text(reader, 2),
                            Container = Text(reader, 4),
                            Difficulty = reader.IsDBNull(5) ? 1 : reader.GetDouble(5),
                            Terrain = reader.IsDBNull(6) ? 1 : reader.GetDouble(6),
                            Found = Flag(reader, 9),
                            Archived = Flag(reader, 10),
                            Available = !Flag(reader, 11)
                        };
                        // Caches have no parent, hence null.
                        waypoints.Add(wp, null);
                    }
                }
                // When no types are requested, child waypoints are not read at all.
                if (string.IsNullOrEmpty(additionalWaypoints))
                    return waypoints;

                using (SQLiteCommand command = new SQLiteCommand("SELECT cParent, cCode, cName, cType, cLat, cLon FROM Waypoints WHERE cParent IN (SELECT Code FROM Caches" + where + ")", conn))
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Waypoint wp = new Waypoint(reader.GetString(1), reader.GetDouble(4), reader.GetDouble(5), Text(reader, 2), Text(reader, 2), Waypoint.WaypointTypeFromString(Text(reader, 3)));
                        // Children at zero coordinates are dropped. The type abbreviation is
                        // searched as a substring of additionalWaypoints, so a string listing
                        // several abbreviations accepts each of them.
                        if (!wp.IsAtZeroCoordinates && (additionalWaypoints == "*" || additionalWaypoints.Contains(AbbreviationHelper.GetAbbreviation(wp.WaypointType))))
                            waypoints.Add(wp, reader.GetString(0));
                    }
                }
            }
            return waypoints;
        }

        /// <summary>
        /// Die Ids als Liste für SQL's IN(…), z.B. "1,2,3"
        /// </summary>
        public static string BuildIDList(IEnumerable<long> ids)
        {
            // Ids 1, 2 and 3 give "1,2,3". An empty sequence gives an empty string.
            return string.Join(",", ids);
        }

        /// <returns>die Anzahl der geänderten Zeilen</returns>
        public static int ExecuteNonQuery(string sql, SQLiteConnection conn, params SQLiteParameter[] parameters)
        {
            using (SQLiteCommand command = new SQLiteCommand(sql, conn))
            {
                command.Parameters.AddRange(parameters);
                return command.ExecuteNonQuery();
            }
        }

        private static string Text(SQLiteDataReader reader, int i)
        {
            return reader.IsDBNull(i) ? "" : reader.GetString(i);
        }

        private static bool Flag(SQLiteDataReader reader, int i)
        {
            // Null reads as false. Other values go through Convert.ToBoolean, so an integer 0 is
            // false and any other integer is true.
            return !reader.IsDBNull(i) && Convert.ToBoolean(reader.GetValue(i));
        }

        /// <summary>
        /// Die Namen der benutzerdefinierten Felder: die Spalten der Tabelle Custom ausser dem Cache-Code cCode.
        /// </summary>
        public static ISet<string> ReadCustomFields(SQLiteConnection conn)
        {
            ISet<string> result = new HashSet<string>();
            using (SQLiteCommand command = new SQLiteCommand("PRAGMA table_info(Custom)", conn))
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    string name = reader.GetString(1);
                    if (name != "cCode")
                        result.Add(name);
                }
            }
            return result;
        }
    }
}
