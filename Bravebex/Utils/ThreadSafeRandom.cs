using System;

namespace Bravebex.Utils
{
    /// <summary>
    /// Zufallszahlen, die mehrere Threads zugleich ziehen dürfen.
    /// </summary>
    public class ThreadSafeRandom
    {
        private readonly Random random;

        public ThreadSafeRandom(int seed)
        {
            random = new Random(seed);
        }

        public int Next()
        {
            lock (random)
            {
                return random.Next();
            }
        }
    }
}
