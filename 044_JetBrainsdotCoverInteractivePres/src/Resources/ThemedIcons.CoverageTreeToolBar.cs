/*
 * Groups the toolbar icons for the coverage tree, one nested class per icon. Each nested class
 * carries a CompiledIconClass attribute and a static Id built from the same resource path, index
 * and name, so the attribute and the Id name the same icon. AllTests uses index 0 and CoverageTree
 * uses index 1 in that resource. Callers take the Id, as NotificationTypeToImageConverter does
 * with its own icon class.
 */
using JetBrains.UI.Icons;
using JetBrains.UI.Icons.CompiledIcons;

namespace JetBrains.dotCover.Interactive.Presentation.Resources
{
  internal sealed class CoverageTreeToolBarPrivateThemedIcons
  {
    [CompiledIconClass(@"JetBrains.dotCover.Interactive.Presentation;component/Resources/CoverageTreeToolBarIcons/ThemedIcons.CoverageTreeToolBar.Generated.Xaml", 0, "JetBrainsDotCoverInteractivePresentationResourcesCoverageTreeToolBarAllTests")]
    internal sealed class AllTests : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId(@"JetBrains.dotCover.Interactive.Presentation;component/Resources/CoverageTreeToolBarIcons/ThemedIcons.CoverageTreeToolBar.Generated.Xaml", 0, "JetBrainsDotCoverInteractivePresentationResourcesCoverageTreeToolBarAllTests");
    }

    [CompiledIconClass(@"JetBrains.dotCover.Interactive.Presentation;component/Resources/CoverageTreeToolBarIcons/ThemedIcons.CoverageTreeToolBar.Generated.Xaml", 1, "JetBrainsDotCoverInteractivePresentationResourcesCoverageTreeToolBarCoverageTree")]
    internal sealed class CoverageTree : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId(@"JetBrains.dotCover.Interactive.Presentation;component/Resources/CoverageTreeToolBarIcons/ThemedIcons.CoverageTreeToolBar.Generated.Xaml", 1, "JetBrainsDotCoverInteractivePresentationResourcesCoverageTreeToolBarCoverageTree");
    }
  }
}
