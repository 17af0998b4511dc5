/*
 * Exposes three sticky-note icons, Close, Pin and Unpin, as nested CompiledIconClass subclasses
 * with static Id fields that callers read, for example StickyNotesPrivateThemedIcons.Pin.Id. Each
 * uses the StickyNotes XAML resource path plus its own number and string key, written once in the
 * attribute and again in the CompiledIconId constructor.
 */
using JetBrains.UI.Icons;
using JetBrains.UI.Icons.CompiledIcons;

namespace JetBrains.dotCover.Interactive.Presentation.Resources
{
  internal sealed class StickyNotesPrivateThemedIcons
  {
    /// <summary>
    /// Numbers count down against declaration order: Close 2, Pin 1, Unpin 0.
    /// </summary>
    [CompiledIconClass("JetBrains.dotCover.Interactive.Presentation;component/Resources/StickyNotesIcons/ThemedIcons.StickyNotes.Generated.Xaml", 2, "JetBrainsDotCoverInteractivePresentationResourcesStickyNotesClose")]
    internal sealed class Close : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Interactive.Presentation;component/Resources/StickyNotesIcons/ThemedIcons.StickyNotes.Generated.Xaml", 2, "JetBrainsDotCoverInteractivePresentationResourcesStickyNotesClose");
    }

    [CompiledIconClass("JetBrains.dotCover.Interactive.Presentation;component/Resources/StickyNotesIcons/ThemedIcons.StickyNotes.Generated.Xaml", 1, "JetBrainsDotCoverInteractivePresentationResourcesStickyNotesPin")]
    internal sealed class Pin : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Interactive.Presentation;component/Resources/StickyNotesIcons/ThemedIcons.StickyNotes.Generated.Xaml", 1, "JetBrainsDotCoverInteractivePresentationResourcesStickyNotesPin");
    }

    [CompiledIconClass("JetBrains.dotCover.Interactive.Presentation;component/Resources/StickyNotesIcons/ThemedIcons.StickyNotes.Generated.Xaml", 0, "JetBrainsDotCoverInteractivePresentationResourcesStickyNotesUnpin")]
    internal sealed class Unpin : CompiledIconClass
    {
      /// <summary>
      /// Unpin's field matches its attribute: the same path, 0 and the key ending in Unpin.
      /// </summary>
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Interactive.Presentation;component/Resources/StickyNotesIcons/ThemedIcons.StickyNotes.Generated.Xaml", 0, "JetBrainsDotCoverInteractivePresentationResourcesStickyNotesUnpin");
    }
  }
}
