/*
 * Exposes three notification icons, Error, Information and Warning, each as a nested
 * CompiledIconClass subclass whose static Id field callers read. All three point at the same
 * Notifications XAML resource and differ only in the number and string key passed to both the
 * attribute and the CompiledIconId constructor.
 */
using JetBrains.UI.Icons;
using JetBrains.UI.Icons.CompiledIcons;

namespace JetBrains.dotCover.Interactive.Presentation.Resources
{
  internal sealed class NotificationsPrivateThemedIcons
  {
    /// <summary>
    /// Error uses number 1, Information 2 and Warning 0, so the numbers do not follow the order of
    /// declaration, and reordering the classes in source needs no renumbering because each value is
    /// written out explicitly.
    /// </summary>
    [CompiledIconClass("JetBrains.dotCover.Interactive.Presentation;component/Resources/NotificationsIcons/ThemedIcons.Notifications.Generated.Xaml", 1, "JetBrainsDotCoverInteractivePresentationResourcesNotificationsError")]
    internal sealed class Error : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Interactive.Presentation;component/Resources/NotificationsIcons/ThemedIcons.Notifications.Generated.Xaml", 1, "JetBrainsDotCoverInteractivePresentationResourcesNotificationsError");
    }

    [CompiledIconClass("JetBrains.dotCover.Interactive.Presentation;component/Resources/NotificationsIcons/ThemedIcons.Notifications.Generated.Xaml", 2, "JetBrainsDotCoverInteractivePresentationResourcesNotificationsInformation")]
    internal sealed class Information : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Interactive.Presentation;component/Resources/NotificationsIcons/ThemedIcons.Notifications.Generated.Xaml", 2, "JetBrainsDotCoverInteractivePresentationResourcesNotificationsInformation");
    }

    [CompiledIconClass("JetBrains.dotCover.Interactive.Presentation;component/Resources/NotificationsIcons/ThemedIcons.Notifications.Generated.Xaml", 0, "JetBrainsDotCoverInteractivePresentationResourcesNotificationsWarning")]
    internal sealed class Warning : CompiledIconClass
    {
      /// <summary>
      /// The Id field and the attribute carry identical arguments, here 0 and the Warning key.
      /// </summary>
      internal static IconId Id = new CompiledIconId("JetBrains.dotCover.Interactive.Presentation;component/Resources/NotificationsIcons/ThemedIcons.Notifications.Generated.Xaml", 0, "JetBrainsDotCoverInteractivePresentationResourcesNotificationsWarning");
    }
  }
}
