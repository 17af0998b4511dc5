/*
 * Shows a warning notification each time the interop reports non-empty recent sync errors. The
 * notification is created on the shell queue and bound to the lifetime that comes with that errors
 * value, not to the component lifetime. It offers two commands. The first opens a help page in the
 * browser. The second writes ReadProjectModelFromDisk as false for this solution.
 */
using System;
using JetBrains.Application.Notifications;
using JetBrains.Application.Settings;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.Settings.Schema;
using JetBrains.Threading;
using Platform.VisualStudio.Protocol.FrontToBack.ProjectModel;

namespace Platform.VisualStudio.Backend.ProjectModel.RdProjectModel
{
  public class ProjectModelSynchronizerFromDiskUserNotifications
  {
    public ProjectModelSynchronizerFromDiskUserNotifications(Lifetime lifetime,
                                                             ISolution solution,
                                                             IProjectModelSynchronizerFromDiskFrontToBackInterop interop,
                                                             UserNotifications userNotifications,
                                                             OpensUri opensUri,
                                                             ISettingsStore settingsStore,
                                                             IShellLocks locks)
    {
      interop.RecentSyncErrors.ForEachValue(
        lifetime, (errorsLifetime, errors) =>
        {
          // Null or empty error text creates no notification.
          if (string.IsNullOrEmpty(errors))
            return;
        
          locks.Queue(lifetime, "ProjectModelSynchronizerFromDiskUserNotifications::CreateNotification", () =>
          {
            // The error text, placed after a line break, becomes the notification body. The
            // notification is neither sticky nor marked important.
            userNotifications.CreateNotification(errorsLifetime, NotificationSeverity.WARNING, "Some of the projects might not be read correctly. You may disable solution loading from disk or do that for certain projects.",
              "\r\n" + errors, moreInfoURL: null, closeCommand: null, alternativeCloseCommand: null, sticky: false, icon: null,
              important: false,
              commands: new []
              {
                new UserNotificationCommand("Read more", () =>
                {
                  opensUri.OpenUri(new Uri("https://help.example/melbetra/Configuring_Project_Specific_Properties.html#what_is_solution_model"));
                }),
                new UserNotificationCommand("Disable reading this solution from disk", () =>
                {
                  // Both ends of the context range are the solution's data context, so the setting
                  // is written at the solution level of the settings store.
                  var store = settingsStore.BindToContextTransient(ContextRange.Custom(solution.ToDataContext(), solution.ToDataContext()));
                  // Writing this setting is the command's only action; nothing is reloaded here.
                  store.SetValue((ProjectModelSynchronizerSettings s) => s.ReadProjectModelFromDisk, false);
                })
              });
          });
        });
    }
  }
}
