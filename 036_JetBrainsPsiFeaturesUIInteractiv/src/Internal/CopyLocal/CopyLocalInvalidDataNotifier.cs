/*
 * Warns the user after a solution build when invalid copy-local data arrived during it. A flag is
 * set whenever the invalidation tracker signals, cleared when a new build request starts, and
 * checked when that request reaches the Finished state. If the flag is set, a warning notification
 * appears with a command that opens the CopyLocal tool window. Each request gets its own
 * subscription lifetime, so watching the previous request's state stops once a new request begins.
 */
using JetBrains.Application.Notifications;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.CopyLocal
{
  [SolutionComponent]
  public class CopyLocalInvalidDataNotifier
  {
    private readonly UserNotifications myUserNotifications;
    private readonly CopyLocalFileServiceWindow myCopyLocalFileServiceWindow;
    /// <summary>
    /// Shared between the tracker callback and the build callbacks, and meaningful only for the
    /// request that is currently running.
    /// </summary>
    private bool myInvalidItemsReceived;
    private readonly SequentialLifetimes mySubscriptionLifetimes;
    private Lifetime mySubscriptionLifetime;

    public CopyLocalInvalidDataNotifier(Lifetime lifetime, ISolutionBuilder builder, 
      ICopyLocalInvalidationTracker copyLocalInvalidationTracker, UserNotifications userNotifications, CopyLocalFileServiceWindow copyLocalFileServiceWindow)
    {
      myUserNotifications = userNotifications;
      myCopyLocalFileServiceWindow = copyLocalFileServiceWindow;
      mySubscriptionLifetimes = new SequentialLifetimes(lifetime);
      copyLocalInvalidationTracker.InvalidCopyLocalDataReceived.Advise(lifetime, () =>
      {
        myInvalidItemsReceived = true;
      });

      builder.RunningRequest.ForEachValue(lifetime, req => req != null, (lt, req) =>
      {
        myInvalidItemsReceived = false;
        // Next terminates the previous request's lifetime, which ends its state subscription and
        // any notification created under it.
        mySubscriptionLifetime = mySubscriptionLifetimes.Next();
        req.State.ForEachValue(mySubscriptionLifetime, state => state.HasFlag(BuildRunState.Finished), (lt2, state) =>
        {
          if (myInvalidItemsReceived)
            Notify();
        });
      });
    }
    
    private void Notify()
    {
      // The notification lives on the current request's lifetime, so it is removed when the next
      // build request starts.
      myUserNotifications.CreateNotification(mySubscriptionLifetime, NotificationSeverity.WARNING,
        "Problems with build", "Some of messages from Copy task wasn't resolved. Click here to open toolwindow with CopyLocal items",
        null, new UserNotificationCommand("Show", ()=>myCopyLocalFileServiceWindow.Show()));
    }
  }
}
