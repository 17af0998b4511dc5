/*
 * Keeps an in-memory set of project files marked as expecting changes, with calls to mark, unmark
 * and query a file. Because it is a set, marking a file twice keeps one entry, and a single unmark
 * clears it.
 */
using System.Collections.Generic;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
  [SolutionComponent]
  public class LocalHistoryExpectedChangeManager
  {
    readonly HashSet<IProjectFile> myFilesWithExpectedChanges;

    public LocalHistoryExpectedChangeManager()
    {
      myFilesWithExpectedChanges = new HashSet<IProjectFile>();
    }

    public void ExpectChangesInProjectFile(IProjectFile projectFile)
    {
      myFilesWithExpectedChanges.Add(projectFile);
    }

    public void DoNotExpectChangesInProjectFile(IProjectFile projectFile)
    {
      myFilesWithExpectedChanges.Remove(projectFile);
    }

    public bool IsExpectingChangesInProjectFile(IProjectFile projectFile)
    {
      return myFilesWithExpectedChanges.Contains(projectFile);
    }
  }
}
