/*
 * Extends kl2a with methods that take lists or vAxE, wlMu or YlMA values, plus a parameterless
 * one.
 */
using System.Collections.Generic;

namespace qAP9
{
  public interface Cl2s : qAP9.kl2a
  {
    void IYqP(IList<object> p0, vAxE p1);

    IList<object> HYq3(wlMu p0);

    IList<object> kYqO(YlMA p0);

    void rjb3();
  }
}
