/*
 * Declares a public contract of mostly parameterless queries returning an rAp6, an edge, Jlly
 * values, objects, collections, booleans, a double and an int. It also has Group and Thickness
 * properties and one void method taking a bool.
 */
using System.Collections.Generic;

namespace qAP9
{
  public interface EqhX
  {
    rAp6 ujgg();

    zaldaNia.Algorithms.Edge Yjgo();

    Jlly yjt7();

    object vjte();

    ICollection<object> Oj7z();

    Jlly yjtk();

    object Fjt2();

    ICollection<object> rjkA();

    object Gjtb();

    object Pjti();

    object Group { get; }

    bool njtM();

    bool pjtc();

    ula6 SjtE();

    bool Ejt0();

    void Ojt6(bool p0);

    double Thickness { get; }

    double bjtB();

    int sjtv();
  }
}
