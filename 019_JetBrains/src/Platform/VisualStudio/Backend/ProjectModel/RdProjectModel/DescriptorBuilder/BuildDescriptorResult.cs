/*
 * Holds the result of building project descriptors: error text that may be null, and a list that
 * pairs each project descriptor with its references descriptor.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.DataStructures;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;

namespace Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.DescriptorBuilder
{
  public class BuildDescriptorResult
  {
    /// <summary>
    /// Shared result with no descriptor pairs, whose Errors is an empty string rather than null.
    /// </summary>
    public static BuildDescriptorResult Empty = new BuildDescriptorResult(string.Empty, ImmutableArray<Pair<IProjectDescriptor, IProjectReferencesDescriptor>>.Empty);

    public IReadOnlyList<Pair<IProjectDescriptor, IProjectReferencesDescriptor>> ProjectDescriptors { get; private set; }

    [CanBeNull]
    public string Errors { get; }

    public BuildDescriptorResult(string errors, IReadOnlyList<Pair<IProjectDescriptor, IProjectReferencesDescriptor>> projectDescriptors)
    {
      Errors = errors;
      ProjectDescriptors = projectDescriptors;
    }
  }
}
