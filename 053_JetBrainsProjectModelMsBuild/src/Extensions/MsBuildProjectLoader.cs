/*
 * Routes a project from the solution file to the one project updater that claims it. A private
 * component container is composed once in the constructor from catalog parts marked
 * MsBuildProjectLoaderAttribute, is chained to the parent container and is tied to the given
 * lifetime; it supplies the candidate updaters. Each UpdateOrCreateProject call fetches a build
 * manager, asks every candidate whether it applies to that project and build manager, and hands
 * the work to the single match, passing the same build manager on.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Application.Environment;
using JetBrains.Application.Extensibility;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Util.Logging;
using Microsoft.Build.Execution;

namespace JetBrains.ProjectModel.MsBuild.Extensions
{
  [SolutionInstanceComponent]
  public class MsBuildProjectLoader
  {
    private readonly IBuildManagerProvider myBuildManagerProvider;
    private readonly IComponentContainer myContainer;

    public MsBuildProjectLoader(Lifetime lifetime, ShellPartCatalogSet catalogSet,
      IComponentContainer parentContainer, IBuildManagerProvider buildManagerProvider)
    {
      myBuildManagerProvider = buildManagerProvider;
      myContainer = new ComponentContainer(lifetime, "MsBuildProjectLoaderContainer")
        .RegisterCatalog<MsBuildProjectLoaderAttribute>(catalogSet)
        .ChainTo(parentContainer).Compose();
    }

    [NotNull]
    private IMsBuildProjectUpdater GetProjectLoader(MsBuildProject msBuildProject, BuildManager buildManager)
    {
      var declaredLoaders = myContainer.GetComponents<IMsBuildProjectUpdater>()
        .Where(synchronizer => synchronizer.IsApplicable(msBuildProject, buildManager)).ToList()
        .FilterOverriddenComponents().ToList();

      // Zero or several matches are reported through Logger.Fail; Single on the return line throws
      // for either count, so a result comes back only when exactly one updater applies.
      if (declaredLoaders.Count != 1)
        Logger.Fail("Single applicable loader is expected: {0}",
          string.Join(",", declaredLoaders.Select(x => x.GetType().ToString()).ToArray()));

      return declaredLoaders.Single();
    }

    public IProject UpdateOrCreateProject([NotNull] MsBuildProject slnFileProject,
      [CanBeNull] IProject parentProject, [NotNull] ISolution solution)
    {
      var buildManager = myBuildManagerProvider.GetBuildManager();
      var msBuildProjectLoader = GetProjectLoader(slnFileProject, buildManager);
      return msBuildProjectLoader.UpdateOrCreateProject(slnFileProject, parentProject, solution, buildManager);
    }
  }
}
