// Stand-in for the incremental builder's holder of the projects that are always or never built, kept in the
// heuristics' settings as lists of project ids.
using System;
using System.Linq.Expressions;
using JetBrains.Application.Parts;
using JetBrains.Application.Settings;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype;

namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Services
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class ExceptionalProjectBuildHeuristicHolder
  {
    private readonly IContextBoundSettingsStore mySettings;

    public ExceptionalProjectBuildHeuristicHolder(Lifetime lifetime, ISettingsStore settingsStore)
    {
      mySettings = settingsStore.BindToContextLive(lifetime, ContextRange.ApplicationWide);
    }

    public bool IsAlwaysBuild(IProject project) => Contains(s => s.AlwaysBuildProjects, project);

    public bool IsNeverBuild(IProject project) => Contains(s => s.NeverBuildProjects, project);

    public void SetIsAlwaysBuild(IProject project, bool value) => Set(s => s.AlwaysBuildProjects, project, value);

    public void SetIsNeverBuild(IProject project, bool value) => Set(s => s.NeverBuildProjects, project, value);

    private bool Contains(Expression<Func<SolutionBuilderNextSettings, string>> entry, IProject project) =>
      SolutionBuilderNextSettingsUtil.GetIdListFromSettingsValue(mySettings.GetValue(entry)).Contains(project.Guid);

    private void Set(Expression<Func<SolutionBuilderNextSettings, string>> entry, IProject project, bool value)
    {
      var ids = SolutionBuilderNextSettingsUtil.GetIdListFromSettingsValue(mySettings.GetValue(entry));
      if (value)
        ids.Add(project.Guid);
      else
        ids.Remove(project.Guid);
      mySettings.SetValue(entry, SolutionBuilderNextSettingsUtil.GetSettingsValueFromIdList(ids));
    }
  }
}
