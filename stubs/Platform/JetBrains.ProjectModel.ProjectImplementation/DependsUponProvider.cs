// Stand-in for the platform's provider of the file that a project's file depends on (its designer or code-behind file's
// owner), by the names it may have.
using System.Collections.Generic;

namespace JetBrains.ProjectModel.ProjectImplementation
{
  public abstract class DependsUponProvider
  {
    protected abstract IEnumerable<string> GetDependsUponNameCandidates(IProjectFile projectFile);
  }
}
