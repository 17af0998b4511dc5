// Stand-in for the coverage tool's failure of a call to a workspace whose host can't be reached.
using System;

namespace JetBrains.dotCover.Core.Workspaces.Model.Interface
{
  public class WorkspaceCommunicationException : Exception
  {
    public WorkspaceCommunicationException() : base("Communication with the workspace failed.")
    {
    }
  }
}
