/*
 * Removes a project item together with its dependent files and records the removal with the
 * project host. In BeforeRemoveItems, one remove session is opened per item, first for the item
 * and then for each dependent file, and stored in mySessions. Commit runs the base commit first
 * and then commits those sessions in the order they were opened. BeforeRemoveItems must therefore
 * run before Commit, or no host session is committed.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.DocumentManagers.Transactions.Actions;
using JetBrains.DocumentManagers.Transactions.StandaloneActions;
using JetBrains.Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.DescriptorBuilder;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.ProjectsHost;
using JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectDocuments.Transactions.Actions
{
  public class DeferredProjectRemoveProjectItemAction : StandaloneRemoveAction
  {
    private readonly IProjectModelDescriptorBuilderFromDisk myProjectModelDescriptorBuilderFromDisk;
    private readonly RemoveAction myBaseAction;
    /// <summary>
    /// ORs together the booleans returned by CreateSession, so it turns true once any call returns
    /// true and stays true.
    /// </summary>
    private bool mySomethingIsNotRemoved;
    private readonly ISolutionConfigurationAndPlatform myAactiveConfigurationAndPlatform;

    /// <summary>
    /// Filled only from inside the builder callbacks in CreateSession; an item whose callback never
    /// runs adds no session here.
    /// </summary>
    [NotNull]
    private readonly List<IProjectHostEditItemSession> mySessions = new List<IProjectHostEditItemSession>();

    public DeferredProjectRemoveProjectItemAction(IProjectItem projectItem, IShellLocks locks, bool doRemoveSharedFiles, IProjectModelDescriptorBuilderFromDisk projectModelDescriptorBuilderFromDisk, RemoveAction baseAction, ISolutionConfigurationAndPlatform aactiveConfigurationAndPlatform) : base(projectItem, locks, doRemoveSharedFiles)
    {
      myProjectModelDescriptorBuilderFromDisk = projectModelDescriptorBuilderFromDisk;
      myBaseAction = baseAction;
      myAactiveConfigurationAndPlatform = aactiveConfigurationAndPlatform;
    }

    public override void Commit()
    {
      // Base removal is committed before any host session, so host-side changes are finalized
      // last.
      base.Commit();
      foreach (var session in mySessions)
      {
        session.Commit();
      }
    }

    /// <summary>
    /// Copies DependentFiles into a new list and appends the item itself when it is a file; the
    /// original collection is not changed.
    /// </summary>
    private void CloseTextControls()
    {
      var projectFiles = new List<IProjectFile>(DependentFiles);
      if (ProjectItem is IProjectFile projectFile)
      {
        projectFiles.Add(projectFile);
      }
    }

    protected override void BeforeRemoveItems()
    {
      CloseTextControls();
      // The item's own session is opened before those of its dependents, and this fixes the commit
      // order in Commit.
      mySomethingIsNotRemoved |= CreateSession(ProjectItem);
      foreach (var dependentFile in DependentFiles)
      {
        mySomethingIsNotRemoved |= CreateSession(dependentFile);
      }
      // All sessions are opened before the base step, so each item's project is looked up before
      // base removal logic runs.
      base.BeforeRemoveItems();
    }

    /// <summary>
    /// Returns the builder's result unchanged; a null project gives a null search descriptor.
    /// </summary>
    protected bool CreateSession([NotNull] IProjectItem projectItem)
    {
      return myProjectModelDescriptorBuilderFromDisk.TryExecuteWithProjectHostAndMark(projectItem.GetProject()?.ToProjectSearchDescriptor(), myAactiveConfigurationAndPlatform, (host, mark) => mySessions.Add(host.RemoveItem(mark, projectItem)));
    }
  }
}
