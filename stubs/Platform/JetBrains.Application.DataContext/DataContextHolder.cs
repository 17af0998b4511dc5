// Stand-in for the platform's holder of the data context that an action of a popup runs in: the context the popup was
// opened in.
using JetBrains.Application;

namespace JetBrains.Application.DataContext
{
  [ShellComponent]
  public class DataContextHolder
  {
    public IDataContext Context { get; set; }
  }
}
