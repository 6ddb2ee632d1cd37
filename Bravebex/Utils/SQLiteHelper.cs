/*
 * Helpers for SQLite connections plus custom scalar functions and a collation that
 * System.Data.SQLite registers from their SQLiteFunction attributes, making them callable by name
 * in SQL. The string functions convert each argument with Convert.ToString and use .NET string or
 * regex methods. The pattern-matching functions take the pattern as their first argument.
 */
using System;
using System.Linq;
using System.Data.SQLite;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Globalization;

namespace Bravebex.Utils
{
    public abstract class SQLiteHelper
    {
        /// <summary>
        /// On an SQLiteException, shows a German error box and returns null, so callers must check
        /// for null before using the transaction.
        /// </summary>
        public static SQLiteTransaction BeginnTransactionAndReportError(SQLiteConnection conn)
        {
            SQLiteTransaction tx = null;
            try
            {
                tx = conn.BeginTransaction();
            }
            catch (SQLiteException e)
            {
                MessageBox.Show("Die Datenbank konnte nicht für den exklusiven Zugriff gesperrt werden.\nDie Meldung lautet " + e.Message + "\nDie aktuelle Operation wird abgebrochen!", "Datenbankfehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return tx;
        }

        /// <summary>
        /// Closes and disposes the connection, then forces a full garbage collection.
        /// </summary>
        public static void CloseConnection(SQLiteConnection conn)
        {
            conn.Close();
            conn.Dispose();
            GC.Collect();
        }

        /// <summary>
        /// Protected, so the abstract class is used only through its static members or subclasses.
        /// </summary>
        protected SQLiteHelper()
        {
        }
    }
    /// <summary>
    /// SQLite rewrites "X REGEXP Y" as regexp(Y, X), so args[0] is the pattern and args[1] is the
    /// text; the match is case-sensitive.
    /// </summary>
    [SQLiteFunction(Name = "REGEXP", FuncType = FunctionType.Scalar, Arguments = 2)]
    class MyRegEx : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            return System.Text.RegularExpressions.Regex.IsMatch(Convert.ToString(args[1]), Convert.ToString(args[0]));
        }
    }
    [SQLiteFunction(Name = "g_Equal", FuncType = FunctionType.Scalar, Arguments = 2)]
    class MyGEqual : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            // Culture-aware but case-sensitive comparison under the invariant culture; returns
            // true only when the strings compare equal.
            return (string.Compare(Convert.ToString(args[0]), Convert.ToString(args[1]), false, CultureInfo.InvariantCulture) == 0);
        }
    }
    [SQLiteFunction(Name = "g_Left", FuncType = FunctionType.Scalar, Arguments = 2)]
    class MyGLeft : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            string text = Convert.ToString(args[0]);
            // Clamps the count to the text length. For example, g_Left('Hello', 10) returns
            // 'Hello'.
            int length = Math.Min(Convert.ToInt32(args[1]), text.Length);
            return text.Substring(0, length);

        }
    }
    [SQLiteFunction(Name = "g_Right", FuncType = FunctionType.Scalar, Arguments = 2)]
    class MyGRight : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            string text = Convert.ToString(args[0]);
            // For example, g_Right('Hello', 3) gives length 3 and start index 2, which yields
            // 'llo'.
            int length = Math.Min(Convert.ToInt32(args[1]), text.Length);
            return text.Substring(text.Length - length, length);
        }
    }
    [SQLiteFunction(Name = "g_Regex", FuncType = FunctionType.Scalar, Arguments = 2)]
    class MyGRegEx : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            // Same argument order as REGEXP, but ignores case.
            return Regex.IsMatch(Convert.ToString(args[1]), Convert.ToString(args[0]), RegexOptions.IgnoreCase);
        }
    }    
    [SQLiteFunction(Name = "g_Contains", FuncType = FunctionType.Scalar, Arguments = 2)]

    class MyGContains : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            string pattern = Convert.ToString(args[0]);
            string source = Convert.ToString(args[1]);
            // Ignores case under the invariant culture; an empty pattern always matches, because
            // IndexOf returns 0.
            return (source.IndexOf(pattern, StringComparison.InvariantCultureIgnoreCase) != -1);
         }
    }

    [SQLiteFunction(Name = "g_Upper", FuncType = FunctionType.Scalar, Arguments = 1)]
    class MyGUpper : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            string source = Convert.ToString(args[0]);
            // Uppercases using the current culture.
            return source.ToUpper();
        }
    }
    [SQLiteFunction(Name = "gsaknocase", FuncType = FunctionType.Collation, Arguments = 1)]
    class SQLiteCaseInsensitiveCollation : SQLiteFunction
    {
        /// <summary>
        /// Captured once when the type is initialized, so later culture changes do not affect
        /// sorting.
        /// </summary>
        readonly static CultureInfo cultureInfo = CultureInfo.CurrentCulture;

        public override int Compare(string x, string y)
        {
            return string.Compare(x, y, cultureInfo, CompareOptions.IgnoreCase);
        }
    }
}
