/*
 * Turns backend project-model load diagnostics into user notifications and shows a status bar
 * indicator while a disk sync is running. Every diagnostic that is not verbose becomes a
 * notification that lives as long as the diagnostic. It offers a read-more command and a command
 * that switches off reading this solution's model from disk. The indicator exists only while a
 * local flag is true. That flag is recomputed from the interop's CurrentlyRunningSync changes,
 * batched on the dispatcher.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.Communication;
using JetBrains.Application.I18n;
using JetBrains.Application.Notifications;
using JetBrains.Application.Parts;
using JetBrains.Application.Settings;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.StdApplicationUI.StatusBars;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Application.UI.Icons;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Application.UI.UIAutomation.Peers;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.DescriptorBuilder;
using JetBrains.Platform.VisualStudio.Backend.Resources;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.Features.Diagnostics;
using JetBrains.ProjectModel.Resources;
using JetBrains.ProjectModel.Settings.Schema;
using JetBrains.UI.RichText;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectModel.RdProjectModel
{
  [SolutionInstanceComponent(Instantiation.ContainerAsyncPrimaryThread)]
  public class ProjectModelSynchronizerFromDiskUserNotifications
  {
    public ProjectModelSynchronizerFromDiskUserNotifications(
      Lifetime lifetime,
      ISolution solution,
      IProjectModelSynchronizerFromDiskFrontToBackInterop interop,
      BackendProjectModelLoadDiagnosticConsumer backendProjectModelLoadDiagnosticConsumer,
      UserNotifications userNotifications,
      OpensUri opensUri,
      ISettingsStore settingsStore,
      IShellLocks locks,
      IStatusBar statusBar,
      [CanBeNull] JetBrainsResourceMappingAccessor resourceMappingAccessor)
    {
      // Default help target for the read-more command, passed through the resource mapping when an
      // accessor is available.
      const string DefaultReadMoreUrl = "https://docs.vendor.example/help/melbetra/Configuring_Project_Specific_Properties.html#what_is_solution_model";

      // ForEachItem hands each diagnostic its own lifetime, so the notification is withdrawn when
      // that diagnostic goes away.
      backendProjectModelLoadDiagnosticConsumer.Diagnostics.ForEachItem(lifetime, (diagnosticLifetime, diagnostic) =>
      {
        if (diagnostic.AttentionKind == DiagnosticAttentionKind.Verbose)
          return;

        userNotifications.CreateNotification(diagnosticLifetime,
          diagnostic.AttentionKind == DiagnosticAttentionKind.Warning ? NotificationSeverity.WARNING : NotificationSeverity.ERROR,
          diagnostic.Title,
          diagnostic.PresentableText,
          commands: new List<UserNotificationCommand>
          {
            new UserNotificationCommand(Strings.ReadMore_Caption, () => opensUri.OpenUri(new Uri(resourceMappingAccessor?.Get().MapUri(DefaultReadMoreUrl) ?? DefaultReadMoreUrl))),
            new UserNotificationCommand(Strings.DisableReadingThisSolutionFromDisk_Caption, () => settingsStore.BindToContextTransient(ContextRange.Custom(solution.ToDataContext(), solution.ToDataContext())).SetValue((ProjectModelSynchronizerSettings s) => s.ReadProjectModelFromDisk, false))
          });
      });

      var isIndicatorVisible = new Property<bool>("isIndicatorVisible");
      // While the flag is true, an indicator is created and added under that period's lifetime;
      // when the flag turns false, that lifetime ends and the indicator goes away.
      isIndicatorVisible.WhenTrue(lifetime,
        statusBarLifetime =>
        {
          var indicator = new JetStatusBarIndicator(statusBarLifetime)
          {
            Content = {Value = new ThemedIconAutomation(ProjectModelThemedIcons.SolutionFolder.Id)}
          };
          indicator.TooltipRequested.Advise_Out(statusBarLifetime,
            () => Strings.SyncSolution__Text.Format((interop.CurrentlyRunningSync.Maybe.ValueOrDefault ?? "Not initialized")
              .NON_LOCALIZABLE()));
          statusBar.Indicators.Add(statusBarLifetime, indicator);
        });

      // Bursts of changes collapse into one update per 0.1 s on the dispatcher. The indicator is
      // visible exactly when the running-sync name is non-null and non-empty.
      var indicatorVisibilityUpdater = FreeThreadedGroupingEvent.FromDispatcher(lifetime,
        "IndicatorWhenCurrentlyRunning", locks.Dispatcher, TimeSpan.FromSeconds(0.1),
        () => isIndicatorVisible.Value = !interop.CurrentlyRunningSync.Maybe.ValueOrDefault.IsNullOrEmpty());
      // Every change of CurrentlyRunningSync only queues the grouped update; it does not set the
      // flag directly.
      interop.CurrentlyRunningSync.AsIProperty("CurrentlyRunningSync").Change.FlowInto(lifetime, indicatorVisibilityUpdater.Incoming);
    }
  }
}
