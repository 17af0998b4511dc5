// Stand-in for the IDE's manager of the lists of results (a host, not rebuilt).
using JetBrains.Application;

namespace JetBrains.IDE.ResultList
{
  [ShellComponent]
  public class ResultListManager
  {
  }
}
