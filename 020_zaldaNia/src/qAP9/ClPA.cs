using System.Collections.Generic;

namespace qAP9
{
  public interface ClPA : qAP9.cAUo
  {
    [Ohps]
    IComparer<object> ijiO();
  }
}
