/*
 * Exposes a single icon, HotSpots, as a static IconId that callers read through
 * HotSpotsPrivateThemedIcons.HotSpots.Id.
 */
using JetBrains.UI.Icons;
using JetBrains.UI.Icons.CompiledIcons;

namespace JetBrains.dotCover.Interactive.Presentation.Resources
{
  internal sealed class HotSpotsPrivateThemedIcons
  {
    [CompiledIconClass("JetBrains.dotCover.Interactive.Presentation;component/Resources/HotSpotsIcons/ThemedIcons.HotSpots.Generated.Xaml", 0, "JetBrainsDotCoverInteractivePresentationResourcesHotSpotsHotSpots")]
    internal sealed class HotSpots : CompiledIconClass
    {
      /// <summary>
      /// Built from the same path, number 0 and key as the attribute above; changing one without
      /// the other leaves them out of step.
      /// </summary>
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Interactive.Presentation;component/Resources/HotSpotsIcons/ThemedIcons.HotSpots.Generated.Xaml", 0, "JetBrainsDotCoverInteractivePresentationResourcesHotSpotsHotSpots");
    }
  }
}
