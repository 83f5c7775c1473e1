// Stand-in for Robertluo.Edn (the F# EDN library of the pull API; not served): the EDN keyword, a
// namespace and a name, compared and printed as EDN (":ns/name", or ":name" with no namespace).
using System;

namespace Robertluo
{
    public sealed class Keyword : IEquatable<Keyword>, IComparable<Keyword>, IComparable
    {
        public Keyword(string ns, string name)
        {
            Namespace = ns;
            Name = name;
        }

        public string Namespace { get; }

        public string Name { get; }

        public bool Equals(Keyword other)
        {
            return !ReferenceEquals(other, null) && Namespace == other.Namespace && Name == other.Name;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Keyword);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Namespace, Name);
        }

        public int CompareTo(Keyword other)
        {
            if (ReferenceEquals(other, null))
            {
                return 1;
            }
            var c = string.CompareOrdinal(Namespace, other.Namespace);
            return c != 0 ? c : string.CompareOrdinal(Name, other.Name);
        }

        public int CompareTo(object obj)
        {
            return CompareTo(obj as Keyword);
        }

        public override string ToString()
        {
            return Namespace == null ? ":" + Name : ":" + Namespace + "/" + Name;
        }
    }
}
