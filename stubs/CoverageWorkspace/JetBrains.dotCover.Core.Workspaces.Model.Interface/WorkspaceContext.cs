// Stand-in for the coverage tool's context of a workspace, local or external: the objects that the workspace was made
// with, found by type.
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.dotCover.Core.Workspaces.Model.Interface
{
  public sealed class WorkspaceContext : IWorkspaceContext
  {
    private readonly IList<object> myValues;

    public WorkspaceContext(IList<object> values) => myValues = values;

    public bool TryGetValue<T>(out T value)
    {
      value = myValues.OfType<T>().FirstOrDefault();
      return myValues.OfType<T>().Any();
    }
  }
}
