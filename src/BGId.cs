using System;

namespace BansheeGz.BGDatabase
{
    /// <summary>
    /// Id of a table, field or entity. ToString writes 32 hex digits, which the string constructor parses back.
    /// </summary>
    public struct BGId : IEquatable<BGId>
    {
        public static readonly BGId Empty = new BGId();

        private readonly Guid guid;

        /// <summary>
        /// A fresh id at each read.
        /// </summary>
        public static BGId NewId => new BGId(Guid.NewGuid());

        public bool IsEmpty => guid == Guid.Empty;

        private BGId(Guid guid)
        {
            this.guid = guid;
        }

        /// <summary>
        /// Parses what ToString writes and throws on anything else.
        /// </summary>
        public BGId(string value) : this(Guid.ParseExact(value, "N"))
        {
        }

        public bool Equals(BGId other) => guid == other.guid;
        public override bool Equals(object obj) => obj is BGId other && Equals(other);
        public override int GetHashCode() => guid.GetHashCode();
        public override string ToString() => guid.ToString("N");
    }
}
