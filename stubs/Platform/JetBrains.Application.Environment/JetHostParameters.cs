// Stand-in for the platform's parameters of an environment: the items that describe its host.
using System.Collections.Generic;

namespace JetBrains.Application.Environment
{
  public sealed class JetHostParameters
  {
    public JetHostParameters(IList<object> items)
    {
      Items = items;
    }

    public IList<object> Items { get; }
  }
}
