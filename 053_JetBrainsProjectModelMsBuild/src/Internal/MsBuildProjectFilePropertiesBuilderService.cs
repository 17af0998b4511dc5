/*
 * Picks the MSBuild project-file properties builder for the given project properties from the
 * project-model extension parts. Candidates that report themselves applicable pass through
 * FilterOverriddenComponents, and the first one left is returned.
 */
using JetBrains.Application;
using JetBrains.Application.Extensibility;
using JetBrains.Annotations;
using JetBrains.ProjectModel.Properties;
using JetBrains.Util.Logging;
using System.Linq;

namespace JetBrains.ProjectModel.MsBuild.Internal
{
  [ShellComponent]
  internal class MsBuildProjectFilePropertiesBuilderService
  {
    private readonly ProjectModelExtensionsContainer myExtensionsContainer;

    public MsBuildProjectFilePropertiesBuilderService([NotNull] ProjectModelExtensionsContainer extensionsContainer)
    {
      myExtensionsContainer = extensionsContainer;
    }

    [CanBeNull]
    public IMsBuildProjectFilePropertiesBuilder GetApplicableBuilder([NotNull] IProjectProperties projectProperties)
    {
      var appliableBuilders = myExtensionsContainer.GetParts<IMsBuildProjectFilePropertiesBuilder>(synchronizer => synchronizer.IsApplicable(projectProperties))
          .ToList().FilterOverriddenComponents().ToList();

      // Unlike the project loader, no match is allowed here and FirstOrDefault then returns null;
      // several matches are reported through Logger.Fail.
      if (appliableBuilders.Count > 1)
        Logger.Fail("Single applicable builder is expected: {0}", string.Join(",", appliableBuilders.Select(x=>x.GetType().ToString()).ToArray()));

      return appliableBuilders.FirstOrDefault();
    }
  }
}
