// Stand-in for the platform's versions of a project file: the stamp of its last change in memory, and the file on the
// disk marked as holding that version.
using System.Runtime.CompilerServices;
using JetBrains.Application.Changes;

namespace JetBrains.ProjectModel
{
  public static class ProjectFileInMemoryVersionEx
  {
    private sealed class Versions
    {
      public ModificationStamp InMemory;
      public ModificationStamp Reconciled;
    }

    private static readonly ConditionalWeakTable<IProjectFile, Versions> ourVersions = new ConditionalWeakTable<IProjectFile, Versions>();

    extension(IProjectFile projectFile)
    {
      /// <summary>The default for a file not changed in memory.</summary>
      public ModificationStamp LastInMemoryModificationStamp => ourVersions.GetOrCreateValue(projectFile).InMemory;

      /// <summary>The file on the disk holds the version in memory now.</summary>
      public void MarkReconciledWithInMemoryVersion()
      {
        var versions = ourVersions.GetOrCreateValue(projectFile);
        versions.Reconciled = versions.InMemory;
      }
    }
  }
}
