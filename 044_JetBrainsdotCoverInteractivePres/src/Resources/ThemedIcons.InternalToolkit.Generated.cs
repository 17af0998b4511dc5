/*
 * Exposes a single icon, Tool, whose static IconId is read as
 * InternalToolkitPrivateThemedIcons.Tool.Id.
 */
using JetBrains.UI.Icons;
using JetBrains.UI.Icons.CompiledIcons;

namespace JetBrains.dotCover.Interactive.Presentation.Resources
{
  internal sealed class InternalToolkitPrivateThemedIcons
  {
    [CompiledIconClass("JetBrains.dotCover.Interactive.Presentation;component/Resources/InternalToolkitIcons/ThemedIcons.InternalToolkit.Generated.Xaml", 0, "JetBrainsDotCoverInteractivePresentationResourcesInternalToolkitTool")]
    internal sealed class Tool : CompiledIconClass
    {
      /// <summary>
      /// Repeats the attribute's three arguments exactly: the component path of the InternalToolkit
      /// XAML resource, 0 and the key ending in Tool; both have to be edited together to stay
      /// matched.
      /// </summary>
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Interactive.Presentation;component/Resources/InternalToolkitIcons/ThemedIcons.InternalToolkit.Generated.Xaml", 0, "JetBrainsDotCoverInteractivePresentationResourcesInternalToolkitTool");
    }
  }
}
