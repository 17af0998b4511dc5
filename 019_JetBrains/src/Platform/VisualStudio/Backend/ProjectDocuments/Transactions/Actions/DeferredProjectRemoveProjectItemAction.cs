/*
 * Removes a project item and its dependent files, and mirrors the removal in project hosts built
 * from disk through edit sessions. BeforeRemoveItems opens a session for the item and one for each
 * dependent file, using the descriptor builder with the active configuration and platform, before
 * the base removal step runs. Commit runs the base commit first and then commits every collected
 * session, so the sessions must exist before Commit is reached.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.DocumentManagers.Transactions.StandaloneActions;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.ProjectsHost;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations;
using JetBrains.Util;
using Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.DescriptorBuilder;

namespace Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  public class DeferredProjectRemoveProjectItemAction : StandaloneRemoveAction
  {
    private readonly IProjectModelDescriptorBuilderFromDisk myProjectModelDescriptorBuilderFromDisk;
    private readonly RemoveAction myBaseAction;
    private bool mySomethingIsNotRemoved;
    private readonly ISolutionConfigurationAndPlatform myAactiveConfigurationAndPlatform;
    /// <summary>
    /// Holds the sessions returned by RemoveItem in creation order, with the main item first and
    /// then its dependent files. Commit works through them in that order.
    /// </summary>
    [NotNull] private readonly List<IProjectHostEditItemSession> mySessions = new List<IProjectHostEditItemSession>();

    public DeferredProjectRemoveProjectItemAction([NotNull] IProjectItem projectItem, [NotNull] IShellLocks locks,
      bool doRemoveSharedFiles, IProjectModelDescriptorBuilderFromDisk projectModelDescriptorBuilderFromDisk,
      RemoveAction baseAction, ISolutionConfigurationAndPlatform aactiveConfigurationAndPlatform) 
      : base(projectItem, locks, doRemoveSharedFiles)
    {
      myProjectModelDescriptorBuilderFromDisk = projectModelDescriptorBuilderFromDisk;
      myBaseAction = baseAction;
      myAactiveConfigurationAndPlatform = aactiveConfigurationAndPlatform;
    }

    /// <summary>
    /// The base commit runs before any session is committed. If base.Commit throws, no session is
    /// committed.
    /// </summary>
    public override void Commit()
    {
      base.Commit();
      foreach (var projectHostEditItemSession in mySessions)
      {
        projectHostEditItemSession.Commit();
      }
    }

    private void CloseTextControls()
    {
      var files = new List<IProjectFile>(DependentFiles);
      var projectFile = ProjectItem as IProjectFile;
      if (projectFile != null)
        files.Add(projectFile);
    }

    /// <summary>
    /// Sessions are created here, before base.BeforeRemoveItems, so each item is handed to the host
    /// before the base removal step runs.
    /// </summary>
    protected override void BeforeRemoveItems()
    {
      CloseTextControls();
      this.mySomethingIsNotRemoved |= CreateSession(ProjectItem);
      foreach (var file in DependentFiles)
      {
        mySomethingIsNotRemoved |= CreateSession(file);
      }
      base.BeforeRemoveItems();
    }

    /// <summary>
    /// Returns the builder's result for this item's project. A session is added to mySessions only
    /// when the builder invokes the callback, so a call can leave the list unchanged.
    /// </summary>
    protected bool CreateSession([NotNull] IProjectItem projectItem)
    {
      var project = projectItem.GetProject();
      return myProjectModelDescriptorBuilderFromDisk.TryExecuteWithProjectHostAndMark(
        project?.ToProjectSearchDescriptor(),myAactiveConfigurationAndPlatform, (host, mark) =>
        {
          mySessions.Add(host.RemoveItem(mark, projectItem));
        });
    }
  }
}
