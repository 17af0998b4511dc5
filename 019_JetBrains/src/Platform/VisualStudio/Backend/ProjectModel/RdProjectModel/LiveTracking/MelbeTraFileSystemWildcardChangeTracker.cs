/*
 * A solution-level wildcard change tracker that looks up projects through the backend project
 * model locator and skips file events caused by temporary save files. The constructor ties the
 * base class's ProjectsHostContainer to the descriptor builder's solution loader arguments for the
 * component's lifetime.
 */
using JetBrains.ProjectModel;
using JetBrains.Application.FileSystemTracker;
using JetBrains.DataFlow;
using JetBrains.DocumentManagers.LiveTracking;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel.ProjectsHost;
using JetBrains.ProjectModel.TargetFrameworkIds.Resources;
using JetBrains.Util;
using JetBrains.Util.Util;
using Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.DescriptorBuilder;
using JetBrains.ProjectModel.ProjectsHost.Impl;
using JetBrains.ProjectModel.Search;
using Microsoft.Win32;

namespace Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.LiveTracking
{
  [SolutionComponent]
  public class MelbeTraFileSystemWildcardChangeTracker : RiderFileSystemWildcardChangeTracker
  {
    private readonly IBackendProjectModelLocator myProjectModelLocator;

    public MelbeTraFileSystemWildcardChangeTracker(Lifetime lifetime, ISolution solution, ILogger logger, IFileSystemTracker fileSystemTracker, IProjectModelEditorOperations projectModelEditorOperations, IProjectModelDescriptorBuilderFromDisk projectModelDescriptorBuilderFromDisk, IBackendProjectModelLocator projectModelLocator)
      : base(lifetime, solution, logger, fileSystemTracker, projectModelEditorOperations)
    {
      this.myProjectModelLocator = projectModelLocator;
      
      // ProjectsHostContainer follows each new value of SolutionLoaderArgs. It becomes null
      // whenever the arguments are null.
      projectModelDescriptorBuilderFromDisk.SolutionLoaderArgs.FlowInto(lifetime, ProjectsHostContainer, args => args?.ProjectsHostContainer);
    }

    protected override IProject TryFindProject(IProjectMark projectMark)
    {
      // The mark is turned into a search descriptor and resolved by the backend locator.
      return this.myProjectModelLocator.TryFindProject(projectMark.ToProjectSearchDescriptor());
    }

    /// <summary>
    /// A path is ignored in two cases: its extension has exactly four characters and ends in '~'
    /// (for example "xml~"), or its extension is "TMP" and its name holds a dot before a later '~'.
    /// Every other path is reported.
    /// </summary>
    protected override bool IgnorePathEvent(FileSystemPath path)
    {
      // Rider files has `*.ext~` and `*.tmp` names when saving
      if (path.ExtensionNoDot.Length == 4 && path.ExtensionNoDot.EndsWith("~"))
        return true;
      
      // Ignore temp random *.tmp files
      if (path.ExtensionNoDot == "TMP")
      {
        var indexOfQuestionMark = path.NameWithoutExtension.IndexOf('~');
        var indexOfDot = path.NameWithoutExtension.IndexOf('.');
        // Both indexes must be above zero, so a name that starts with '.' or '~' is kept. For
        // example, "Foo.cs~1a.TMP" gives the name "Foo.cs~1a", with the dot at 3 and '~' at 6, so
        // it is ignored. "Foo~1.cs.TMP" has '~' at 3 and the dot at 5, so it is kept.
        return indexOfQuestionMark > 0 && indexOfDot > 0 && indexOfDot < indexOfQuestionMark;
      }

      return false;
    }
  }
}
