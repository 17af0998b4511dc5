/*
 * Produces a project's reference descriptor by delegating to the single pluggable builder that
 * accepts the project properties. Candidates are extension parts whose IsApplicable returns true,
 * after overridden components are filtered out. Unlike the properties service, a builder is
 * mandatory here, and no build-settings check comes first.
 */
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Extensibility;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Update;
using JetBrains.Util.Logging;
using Microsoft.Build.Execution;
using Microsoft.Build.Framework;

namespace JetBrains.ProjectModel.MsBuild.Internal
{
  [ShellComponent]
  internal class MsBuildProjectReferencesBuilder
  {
    private readonly ProjectModelExtensionsContainer myExtensionsContainer;

    public MsBuildProjectReferencesBuilder(ProjectModelExtensionsContainer extensionsContainer)
    {
      myExtensionsContainer = extensionsContainer;
    }

    /// <summary>
    /// Both zero and multiple matches are reported through Logger.Fail with the matched type names.
    /// If execution continues, Single throws InvalidOperationException in either case.
    /// </summary>
    [NotNull]
    private IMsBuildProjectReferencesBuilder GetApplicableBuilder(IProjectProperties projectProperties)
    {
      var declaredBuilders = myExtensionsContainer.GetParts<IMsBuildProjectReferencesBuilder>(synchronizer =>
        synchronizer.IsApplicable(projectProperties)).ToList().FilterOverriddenComponents().ToList();

      if (declaredBuilders.Count != 1)
        Logger.Fail("Single applicable builder is expected: {0}",
          string.Join(",", declaredBuilders.Select(x => x.GetType().ToString()).ToArray()));

      return declaredBuilders.Single();
    }

    /// <summary>
    /// Every argument, including the build manager, is passed through to the chosen builder
    /// unchanged.
    /// </summary>
    public IProjectReferencesDescriptor BuildProjectReferences(ProjectInstance projectInstance,
      IProjectProperties projectProperties, IMsBuildProject msBuildProject, BuildManager buildManager)
    {
      var builder = GetApplicableBuilder(projectProperties);
      return builder.BuildProjectReferences(projectInstance, projectProperties, msBuildProject, buildManager);
    }
  }
}
