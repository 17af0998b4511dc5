/*
 * Declares an internal contract of operations on a graph: two boolean tests on rAp6 values, a
 * comparer factory, several void steps taking extra data, and one parameterless method.
 */
using System.Collections.Generic;

namespace qAP9
{
  internal interface AqPJ
  {
    bool ijta(zaldaNia.Algorithms.Graph p0, rAp6 p1);

    bool MjtD(zaldaNia.Algorithms.Graph p0, rAp6 p1, rAp6 p2);

    void Ijt8(zaldaNia.Algorithms.Graph p0, int[] p1, int[] p2);

    IComparer<object> Fjtf(zaldaNia.Algorithms.Graph p0, qqOh[] p1, int[] p2, bool p3);

    void hjtZ(zaldaNia.Algorithms.Graph p0, pVhg p1, bool p2);

    void Wjtw(zaldaNia.Algorithms.Graph p0, pVhg p1, bool p2);

    void ijtI(zaldaNia.Algorithms.Graph p0, TVhJ p1, pVhg p2);

    void fjts();
  }
}
