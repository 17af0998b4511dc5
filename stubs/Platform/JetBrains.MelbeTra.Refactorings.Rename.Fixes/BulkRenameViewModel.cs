// Stand-in for the rename refactoring's view model of a bulk rename's page (the engine is not rebuilt): the solution and
// the members it renames.
using System.Collections.Generic;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Refactorings.Rename.Fixes
{
  public class BulkRenameViewModel : JetBrains.Application.UI.UIAutomation.IAutomation
  {
    public BulkRenameViewModel(ISolution solution, IEnumerable<MemberInfo> infos)
    {
      Solution = solution;
      Infos = infos;
    }

    public ISolution Solution { get; }

    public IEnumerable<MemberInfo> Infos { get; }
  }
}
