using System;
using JetBrains.Annotations;
using JetBrains.Application.Parts;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface
{
  /// <summary>
  /// Attribute for marking Snapshot Presentation Components.
  /// </summary>
  [MeansImplicitUse]
  [AttributeUsage(AttributeTargets.Class)]
  public class SnapshotPresentationComponentAttribute : ComponentAttribute
  {
    /// <summary>
    /// Components marked with this attribute are snapshot presentation components.
    /// </summary>
    public SnapshotPresentationComponentAttribute()
    { }

    /// <summary>
    /// Whether the component is made for workspaces of this process too, not only for those of a remote server's.
    /// </summary>
    public bool SupportsLocalWorkspaces { get; set; } = true;

    /// <summary>
    /// Whether the component is made for the workspaces of a remote server's too.
    /// </summary>
    public bool SupportsRemoteWorkspaces { get; set; } = true;
  }
}
