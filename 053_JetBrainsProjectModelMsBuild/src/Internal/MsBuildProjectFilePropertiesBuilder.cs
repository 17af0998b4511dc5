/*
 * Finds the one extension builder for project file properties that declares itself applicable to
 * given project properties. Any count of matches is tolerated.
 */
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Extensibility;
using JetBrains.ProjectModel.Properties;
using JetBrains.Util.Logging;

namespace JetBrains.ProjectModel.MsBuild.Internal
{
  [ShellComponent]
  internal class MsBuildProjectFilePropertiesBuilder
  {
    private readonly ProjectModelExtensionsContainer myExtensionsContainer;

    public MsBuildProjectFilePropertiesBuilder(ProjectModelExtensionsContainer extensionsContainer)
    {
      myExtensionsContainer = extensionsContainer;
    }

    [CanBeNull]
    public IMsBuildProjectFilePropertiesBuilder GetApplicableBuilder(IProjectProperties projectProperties)
    {
      // Applicable parts are gathered first, then those overridden by another component are
      // dropped, so an override never counts as a duplicate.
      var builder = myExtensionsContainer.GetParts<IMsBuildProjectFilePropertiesBuilder>(synchronizer => synchronizer.IsApplicable(projectProperties))
        .ToList().FilterOverriddenComponents().ToList();
      // Several survivors are reported but not fatal: the first one in list order is still
      // returned.
      if (builder.Count > 1)
      {
        Logger.Fail("Single applicable builder is expected: {0}", string.Join(",", builder.Select(x => x.GetType().ToString()).ToArray()));
      }
      // With no applicable builder the result is null, which callers must handle.
      return builder.Count > 0 ? builder[0] : null;
    }   
  }
}
