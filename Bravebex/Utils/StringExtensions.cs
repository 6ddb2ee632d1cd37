/*
 * Adds string extensions for a polynomial checksum (64-bit and truncated 32-bit) and for locating
 * the nth occurrence of a character.
 */
using System;
using System.Linq;

namespace Bravebex.Utils
{
    public static class StringExtensions
    {
        /// <summary>
        /// Berechnet eine 64 Bit lange Prüfsumme 
        /// </summary>
        public static ulong CalculateHash64(this string read, bool lowTolerance)
        {
          
            // Sums each char code times 37^i, where i is the step count. In the default unchecked
            // context, the sum wraps modulo 2^64. For example, "ab" gives 97 + 98*37 = 3723.
            ulong checksum = 0;
            int i = 0;

            ulong prime = 1;
            while (i < read.Length)
            {
                checksum += (read[i]) * prime;
                prime *= 37;                
                // With lowTolerance, only the characters at even indices contribute.
                if (lowTolerance) i += 2; else i++;
            }
            return checksum;
        }

        public static int CalculateHash32(this string read)
        {
            ulong hashh = CalculateHash64(read, false);
            // Keeps the low 32 bits; the cast to int can produce a negative result.
            return (int)(hashh & uint.MaxValue);
        }

        public static int NthIndexOf(this string s, char c, int n)
        {
            // Each match decrements n, and counting stops at the nth match, so the count equals
            // that match's index. For example, "a,b,c" with ',' and n=2 gives 3. When n is 0 or
            // less, the result is 0 unless the string is empty.
            int value = s.TakeWhile(x => (n -= (x == c ? 1 : 0)) > 0).Count();
            // If fewer than n matches exist, every character is counted, and -1 is returned.
            return value == s.Length ? -1 : value;
        }
    }
}
