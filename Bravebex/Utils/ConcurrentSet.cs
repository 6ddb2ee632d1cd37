/*
 * Wraps a HashSet so that every member runs under a lock on that inner set, letting several
 * threads use it at once. Each operation goes through Locked, which takes the lock, runs the given
 * function on the set and returns its result. Enumeration copies the contents first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Bravebex.Utils
{
    /// <summary>
    /// Eine Menge, die mehrere Threads zugleich benützen dürfen: jeder Zugriff sperrt die Menge.
    /// </summary>
    public class ConcurrentSet<T> : ISet<T>
    {
        private readonly HashSet<T> set = new HashSet<T>();

        private TResult Locked<TResult>(System.Func<HashSet<T>, TResult> action)
        {
            lock (set)
            {
                // The lock is held for the whole call, including the enumeration of other in the
                // set operations, so a large argument blocks all other threads meanwhile.
                return action(set);
            }
        }

        public bool Add(T item) => Locked(s => s.Add(item));
        /// <summary>
        /// The interface version drops the bool that tells whether the item was new.
        /// </summary>
        void ICollection<T>.Add(T item) => Add(item);
        public bool Remove(T item) => Locked(s => s.Remove(item));
        public bool Contains(T item) => Locked(s => s.Contains(item));
        /// <summary>
        /// Void operations return a dummy true only to fit the Func signature of Locked.
        /// </summary>
        public void Clear() => Locked(s => { s.Clear(); return true; });
        public int Count => Locked(s => s.Count);
        public bool IsReadOnly => false;
        public void CopyTo(T[] array, int arrayIndex) => Locked(s => { s.CopyTo(array, arrayIndex); return true; });
        public void UnionWith(IEnumerable<T> other) => Locked(s => { s.UnionWith(other); return true; });
        public void IntersectWith(IEnumerable<T> other) => Locked(s => { s.IntersectWith(other); return true; });
        public void ExceptWith(IEnumerable<T> other) => Locked(s => { s.ExceptWith(other); return true; });
        public void SymmetricExceptWith(IEnumerable<T> other) => Locked(s => { s.SymmetricExceptWith(other); return true; });
        public bool IsSubsetOf(IEnumerable<T> other) => Locked(s => s.IsSubsetOf(other));
        public bool IsSupersetOf(IEnumerable<T> other) => Locked(s => s.IsSupersetOf(other));
        public bool IsProperSupersetOf(IEnumerable<T> other) => Locked(s => s.IsProperSupersetOf(other));
        public bool IsProperSubsetOf(IEnumerable<T> other) => Locked(s => s.IsProperSubsetOf(other));
        public bool Overlaps(IEnumerable<T> other) => Locked(s => s.Overlaps(other));
        public bool SetEquals(IEnumerable<T> other) => Locked(s => s.SetEquals(other));

        /// <summary>
        /// Zählt eine Momentaufnahme auf.
        /// </summary>
        public IEnumerator<T> GetEnumerator() => Locked(s => s.ToList()).GetEnumerator();
        /// <summary>
        /// Both enumerators walk a list copied under the lock, so later changes by other threads
        /// neither appear in the loop nor make it throw.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
