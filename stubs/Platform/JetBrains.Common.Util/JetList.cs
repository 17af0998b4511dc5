// Stand-in for the common library's list.
using System.Collections.Generic;

namespace JetBrains.Common.Util
{
  public class JetList<T> : List<T>
  {
    public JetList()
    {
    }

    public JetList(int capacity) : base(capacity)
    {
    }

    public JetList(IEnumerable<T> items) : base(items)
    {
    }
  }
}
