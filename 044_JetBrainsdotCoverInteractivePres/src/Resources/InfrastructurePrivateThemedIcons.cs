/*
 * Declares the compiled themed icon for the general options page, located by a XAML resource path,
 * an index and a key.
 */
using JetBrains.UI.Icons;
using JetBrains.UI.Icons.CompiledIcons;

namespace JetBrains.dotCover.Interactive.Presentation.Resources
{
  // MelbeTra disable All
  internal sealed class InfrastructurePrivateThemedIcons
  {
#pragma warning disable 1591
    
    [CompiledIconClass("JetBrains.dotCover.Interactive.Presentation;component/Resources/InfrastructureIcons/ThemedIcons.Infrastructure.Generated.Xaml", 0u, "JetBrainsDotCoverInteractivePresentationResourcesInfrastructureGeneralOptionsPage")]
    internal sealed class GeneralOptionsPage : CompiledIconClass
    {
      /// <summary>
      /// This path, index and key must match the CompiledIconClass attribute above, so change both
      /// together.
      /// </summary>
      internal static IconId Id =
        new CompiledIconId("JetBrains.dotCover.Interactive.Presentation;component/Resources/InfrastructureIcons/ThemedIcons.Infrastructure.Generated.Xaml", 0u, "JetBrainsDotCoverInteractivePresentationResourcesInfrastructureGeneralOptionsPage");
    }
            #pragma warning restore 1591
  }
}
