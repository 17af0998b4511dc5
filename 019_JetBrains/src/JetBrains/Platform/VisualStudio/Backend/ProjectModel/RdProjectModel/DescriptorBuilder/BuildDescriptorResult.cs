/*
 * Holds the result of building project descriptors: an error text that may be null, plus pairs of
 * project descriptor and references descriptor.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using JetBrains.Annotations;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.DescriptorBuilder
{
  public class BuildDescriptorResult
  {
    public IReadOnlyList<Pair<IProjectDescriptor, IProjectReferencesDescriptor>> ProjectDescriptors { get; }

    [CanBeNull]
    public string Errors { get; }

    public BuildDescriptorResult([CanBeNull] string errors, IReadOnlyList<Pair<IProjectDescriptor, IProjectReferencesDescriptor>> projectDescriptors)
    {
      Errors = errors;
      ProjectDescriptors = projectDescriptors;
    }

    /// <summary>
    /// Shared result whose error text is an empty string, not null, with an empty immutable array
    /// of pairs.
    /// </summary>
    public static BuildDescriptorResult Empty = new BuildDescriptorResult(string.Empty, ImmutableArray<Pair<IProjectDescriptor, IProjectReferencesDescriptor>>.Empty);
  }
}
