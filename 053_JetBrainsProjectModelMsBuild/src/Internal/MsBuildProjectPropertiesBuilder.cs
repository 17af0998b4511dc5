/*
 * Fills project properties from an evaluated MSBuild project instance by handing the work to the
 * single extension builder that declares itself applicable to those properties.
 * BuildProjectProperties is the entry point, and the lookup is private to it.
 */
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Extensibility;
using JetBrains.Metadata.Utils;
using JetBrains.ProjectModel.Properties;
using JetBrains.Util;
using JetBrains.Util.Logging;
using Microsoft.Build.Execution;

namespace JetBrains.ProjectModel.MsBuild.Internal
{
  [SolutionInstanceComponent]
  internal class MsBuildProjectPropertiesBuilder
  {
    private readonly ProjectModelExtensionsContainer myExtensionsContainer;

    public MsBuildProjectPropertiesBuilder(ProjectModelExtensionsContainer extensionsContainer)
    {
      myExtensionsContainer = extensionsContainer;
    }

    [NotNull]
    private IMsBuildProjectPropertiesBuilder GetApplicableBuilder(IProjectProperties projectProperties)
    {
      // Applicable parts are filtered for overridden components before counting, so an override
      // and the part it replaces count as one.
      var builders = myExtensionsContainer.GetParts<IMsBuildProjectPropertiesBuilder>(synchronizer =>
          synchronizer.IsApplicable(projectProperties))
          .ToList().FilterOverriddenComponents().ToList();
      // Unlike the file properties lookup, a count other than one is not tolerated here.
      if (builders.Count != 1)
      {
          Logger.Fail("Single applicable builder is expected: {0}", string.Join(",", builders.Select(x => x.GetType().ToString()).ToArray()));
      }
      // Single() throws when zero or several builders remain, so this path never silently picks
      // one.
      return builders.Single();
    }


    public void BuildProjectProperties([NotNull] ProjectInstance projectInstance,
      [NotNull] IProjectProperties projectProperties)
    {
      // Without build settings the method returns before any builder lookup, leaving the
      // properties unpopulated and logging no failure.
      if (projectProperties.BuildSettings == null)
      // New project msbuild project model was used with old project properties factory 
      // due to problems in VS 10's MsBuildProjectModelProvider.
        return;

      var builder = GetApplicableBuilder(projectProperties);
      builder.BuildProjectProperties(projectInstance, projectProperties);
    }
  }
}
