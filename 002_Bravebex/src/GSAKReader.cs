using System.Collections.Generic;
using System.Data.SQLite;

namespace Bravebex
{
    /// <summary>
    /// Liest aus einer GSAK Datenbank (sqlite.db3).
    /// </summary>
    public static class GSAKReader
    {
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
