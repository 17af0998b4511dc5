/*
 * TVhJ holds UVhs entries, reports its Size and drops one by int index. UVhs takes nodes through
 * Add and edges through cj5q, and drops them through its Remove overloads.
 */
namespace qAP9
{
    using zaldaNia.Algorithms;

    public interface TVhJ
    {
        int Size();
        UVhs Hjgy(int p0);
        /// <summary>
        /// The olD3 argument is that enum's Normal (0) or Label (1).
        /// </summary>
        UVhs HjgS(olD3 p0, int p1);
        void Remove(int index);
        TVhJ DjgZ();

    }

    public interface UVhs
    {
        void Add(rAp6 node);
        void cj5q(zaldaNia.Algorithms.Edge p0);
        [System.Runtime.CompilerServices.SpecialName]
        qqOh Nj5V();
        void Remove(rAp6 node);
        void Remove();
        void Nj5A(qqOh p0);
        [System.Runtime.CompilerServices.SpecialName]
        int jjg4();
    }
}
