// Stand-in for the platform's question before tabs of a tool window close: which, and whether to keep them open.
using System.Collections.Generic;

namespace JetBrains.Application.UI.ToolWindowManagement
{
  public sealed class QueryCloseInstancesEventArgs
  {
    public QueryCloseInstancesEventArgs(IList<ToolWindowInstance> instancesToClose)
    {
      InstancesToClose = instancesToClose;
    }

    public IList<ToolWindowInstance> InstancesToClose { get; }

    public bool Cancel { get; set; }
  }
}
