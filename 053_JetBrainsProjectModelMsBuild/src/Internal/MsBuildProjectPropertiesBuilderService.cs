/*
 * Fills a project's properties from an MSBuild project instance by handing them to at most one
 * pluggable builder. Candidates are extension parts whose IsApplicable accepts the properties,
 * after overridden components are filtered out. If no builder applies, the properties are left
 * unchanged.
 */
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Extensibility;
using JetBrains.ProjectModel.Properties;
using JetBrains.Util.Logging;
using Microsoft.Build.Execution;

namespace JetBrains.ProjectModel.MsBuild.Internal
{
  [ShellComponent]
  internal class MsBuildProjectPropertiesBuilderService
  {
    private readonly ProjectModelExtensionsContainer myExtensionsContainer;

    public MsBuildProjectPropertiesBuilderService(ProjectModelExtensionsContainer extensionsContainer)
    {
      myExtensionsContainer = extensionsContainer;
    }

    /// <summary>
    /// Returns null when nothing applies. If several apply, Logger.Fail reports their type names,
    /// and SingleOrDefault then throws InvalidOperationException if execution reaches it.
    /// </summary>
    [CanBeNull]
    private IMsBuildProjectPropertiesBuilder GetApplicableBuilder(IProjectProperties projectProperties)
    {
      var declaredBuilders = myExtensionsContainer.GetParts<IMsBuildProjectPropertiesBuilder>(synchronizer =>
        synchronizer.IsApplicable(projectProperties)).ToList().FilterOverriddenComponents().ToList();

      if (declaredBuilders.Count > 1)
        Logger.Fail("Single applicable builder is expected: {0}",
          string.Join(",", declaredBuilders.Select(x => x.GetType().ToString()).ToArray()));

      return declaredBuilders.SingleOrDefault();
    }

    public void BuildProjectProperties(ProjectInstance projectInstance, IProjectProperties projectProperties)
    {
      // Without build settings, the builder lookup is skipped entirely.
      if (projectProperties.BuildSettings == null)
        return;

      var builder = GetApplicableBuilder(projectProperties);
      if (builder != null)
        builder.BuildProjectProperties(projectInstance, projectProperties);
    }
  }
}
