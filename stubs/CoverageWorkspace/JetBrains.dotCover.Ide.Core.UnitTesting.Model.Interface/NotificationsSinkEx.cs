// Stand-in for the coverage tool's list of the notifications that a sink shows, each with its kind, in the order they
// came; the view of the sink follows it.
using System.Runtime.CompilerServices;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface
{
  public static class NotificationsSinkEx
  {
    private static readonly ConditionalWeakTable<INotificationsSink, IListEvents<Pair<NotificationType, string>>> ourNotifications =
      new ConditionalWeakTable<INotificationsSink, IListEvents<Pair<NotificationType, string>>>();

    extension(INotificationsSink sink)
    {
      public IListEvents<Pair<NotificationType, string>> Notifications =>
        ourNotifications.GetValue(sink, _ => new ListEvents<Pair<NotificationType, string>>(Lifetime.Eternal, "NotificationsSink.Notifications"));
    }
  }
}
