/*
 * Publishes a solution coverage workspace presentation to the view for as long as a workspace is
 * bound, and clears it when that workspace's lifetime ends. The constructor relays sink
 * notifications into a list, converting their severity, and forwards activation requests from each
 * workspace presenter into one signal of its own. A single action builds the presentation for a
 * workspace; it is registered through AdviseBoundToWorkspace and also passed to
 * TryExecuteWithWorkspace.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using JetBrains.DataFlow;
using JetBrains.dotCover.Interactive.Presentation.Controls.Notifications;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services.Interface;
using JetBrains.dotCover.Workspace;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.SolutionCoverage;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Presenters.Interface;

using NotificationSeverity = JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.NotificationType;
using NotificationType = JetBrains.dotCover.Interactive.Presentation.Controls.Notifications.NotificationType;


namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Presenters
{
  public class SolutionCoverageBrowserPresenter : ISolutionCoverageBrowserPresenter
  {
    public SolutionCoverageBrowserPresenter(
      Lifetime lifetime,
      INotificationsSink notificationsSink,
      ISolutionCoverageWorkspaceController workspaceController,
      IWorkspacePresentationFactory workspacePresentationFactory,
      IEnumerable<object> contextComponents)
    {
      WorkspacePresentation = new Property<IWorkspacePresentation>(lifetime, nameof(SolutionCoverageBrowserPresenter) + "." + nameof(WorkspacePresentation));
      Notifications = new ListEvents<Notification>(lifetime, nameof(SolutionCoverageBrowserPresenter) + "." + nameof(Notifications));
      ActivationRequested = new SimpleSignal(lifetime, nameof(SolutionCoverageBrowserPresenter) + "." + nameof(ActivationRequested));

      // Each pair from the sink becomes a Notification: First is the severity, mapped by
      // NotificationSeverityToType, and Second is passed through unchanged, for as long as the
      // presenter lifetime lasts.
      notificationsSink.Notifications.FlowInto(lifetime, Notifications,
        pair => new Notification(NotificationSeverityToType(pair.First), pair.Second));

      // Materialized once so every workspace presentation receives the same list instead of
      // enumerating the sequence again on each call.
      var contextComponentsList = contextComponents.ToList();

      Action<IWorkspace, Lifetime> action = (workspace, workspaceLifetime) =>
      {
        // The intersection ends as soon as either the presenter lifetime or the workspace lifetime
        // ends, so nothing built below outlives either of them.
        var lifetimeIntersection = DataFlow.Lifetimes.CreateIntersection2(lifetime, workspaceLifetime).Lifetime;
        var presentationLifetimeDefinition = DataFlow.Lifetimes.Define(lifetimeIntersection);

        var parentLifetime = presentationLifetimeDefinition.Lifetime;

        var presentation = workspacePresentationFactory.CreatePresentation(parentLifetime, workspace, contextComponentsList);
        var workspacePresenter = presentation.GetComponent<IWorkspacePresenter>();
        workspacePresenter.ActivationRequested.FlowInto(parentLifetime, ActivationRequested);
        // A second definition under the same intersection, whose only job is to call
        // OnBeforeClosed on the workspace presenter when the intersection terminates.
        var closingLifetimeDefinition = DataFlow.Lifetimes.Define(lifetimeIntersection);

        closingLifetimeDefinition.Lifetime.AddAction(() => workspacePresenter.OnBeforeClosed());
        // Registered before the value is set, so once the presentation lifetime ends the property
        // drops back to null rather than keeping a presentation that has been torn down.
        parentLifetime.AddAction(() => WorkspacePresentation.Value = null);
        WorkspacePresentation.Value = presentation;
      };

      workspaceController.AdviseBoundToWorkspace(lifetime, action);
      workspaceController.TryExecuteWithWorkspace(action);
    }

    public IProperty<IWorkspacePresentation> WorkspacePresentation { get; }
    public IListEvents<Notification> Notifications { get; }
    public ISimpleSignal ActivationRequested { get; }

    private static NotificationType NotificationSeverityToType(NotificationSeverity type)
    {
      switch (type)
      {
        case NotificationSeverity.Information:
          return NotificationType.Info;
        case NotificationSeverity.Warning:
          return NotificationType.Warning;
        case NotificationSeverity.Error:
          return NotificationType.Error;
        default:
          // Any severity other than the three mapped above throws, naming the value.
          throw new ApplicationException($"Unknown notification type: {type}");
      }
    }
  }
}
