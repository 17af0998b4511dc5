/*
 * Exposes a single icon, Save, whose static IconId callers read as
 * SnapshotManagementPrivateThemedIcons.Save.Id.
 */
using JetBrains.UI.Icons;
using JetBrains.UI.Icons.CompiledIcons;

namespace JetBrains.dotCover.Interactive.Presentation.Resources
{
  internal sealed class SnapshotManagementPrivateThemedIcons
  {
    [CompiledIconClass("JetBrains.dotCover.Interactive.Presentation;component/Resources/SnapshotManagementIcons/ThemedIcons.SnapshotManagement.Generated.Xaml", 0, "JetBrainsDotCoverInteractivePresentationResourcesSnapshotManagementSave")]
    internal sealed class Save : CompiledIconClass
    {
      /// <summary>
      /// Passes the same SnapshotManagement XAML path, number 0 and Save key as the attribute; the
      /// two are written separately, so an edit to one has to be copied to the other to keep them
      /// matching.
      /// </summary>
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Interactive.Presentation;component/Resources/SnapshotManagementIcons/ThemedIcons.SnapshotManagement.Generated.Xaml", 0, "JetBrainsDotCoverInteractivePresentationResourcesSnapshotManagementSave");
    }
  }
}
