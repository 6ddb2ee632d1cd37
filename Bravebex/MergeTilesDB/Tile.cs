using System;

namespace Bravebex.MergeTilesDB
{
    public class Tile
    {
        /// <summary>
        /// Id is not used by Key, isSameTile or Equals, so tiles that differ only in id compare
        /// equal.
        /// </summary>
        private int id;
        private readonly int x;
        private readonly int y;
        private readonly int zoom;
        private readonly ulong type;
        private readonly DateTime cacheTime;
        private readonly string key;

        public Tile(int id, int x, int y, int zoom, ulong type, DateTime cacheTime)
        {
            this.id = id;
            this.x = x;
            this.y = y;
            this.zoom = zoom;
            this.type = type;
            this.cacheTime = cacheTime;
            key = x + "." + y + "." + zoom + "." + type;
        }

        public int Id => id;

        public int X => x;

        public int Y => y;

        public int Zoom => zoom;

        public ulong Type => type;

        public DateTime CacheTime => cacheTime;

        public string Key => key;

        public bool isSameTile(Tile otherTile)
        {
            return (x == otherTile.x && y == otherTile.y && zoom == otherTile.zoom && type == otherTile.type);
        }

        protected bool Equals(Tile other)
        {
            return x == other.x && y == other.y && zoom == other.zoom && type == other.type && cacheTime.Equals(other.cacheTime);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((Tile)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = x;
                hashCode = (hashCode * 397) ^ y;
                hashCode = (hashCode * 397) ^ zoom;
                // In the unchecked block this cast keeps only the low 32 bits of type, so types
                // differing only in higher bits hash alike.
                hashCode = (hashCode * 397) ^ (int) type;
                hashCode = (hashCode * 397) ^ cacheTime.GetHashCode();
                return hashCode;
            }
        }
    }
}
