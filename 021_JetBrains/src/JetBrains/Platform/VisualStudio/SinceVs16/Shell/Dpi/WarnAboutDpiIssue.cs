/*
 * Runs when a solution with loaded projects is activated and decides whether to warn that Visual
 * Studio's per-monitor DPI option may break tool window rendering. If a warning is needed, it
 * shows a task dialog that offers to turn the option off and restart. The constructor does all the
 * work: it checks the OS and thread DPI state and the stored Visual Studio option, then the two
 * flags in WarnAboutDpiIssueSettingsKey, read through the application-wide store that
 * WarnAboutDpiIssueJitHelper exposes. After the dialog closes it saves the do-not-show choice; for
 * the fix button it writes 0 to the option through VsSettingsEditor and requests a restart through
 * ApplicationShutdownRequests.
 */
using System;
using JetBrains.Application;
using JetBrains.Application.Environment;
using JetBrains.Application.Settings;
using JetBrains.Diagnostics;
using JetBrains.Interop.WinApi;
using JetBrains.Interop.WinApi.Declarations.Constants;
using JetBrains.Platform.VisualStudio.SinceVs10.Interop.Declarations;
using JetBrains.Platform.VisualStudio.SinceVs10.Shell;
using JetBrains.UI.Extensions;
using JetBrains.Util;
using JetBrains.Util.Frameworks;
using System.Reflection;
using Avalon.Windows.Controls;
using JetBrains.Application.Parts;
using JetBrains.Application.UI.Components;
using JetBrains.Platform.VisualStudio.SinceVs16.Resources;

namespace JetBrains.Platform.VisualStudio.SinceVs16.Shell.Dpi
{
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  public class WarnAboutDpiIssueJitHelper
  {
    public IContextBoundSettingsStore ContextBoundSettingsStore { get; }

    public WarnAboutDpiIssueJitHelper(ISettingsStore settingsStore)
    {
      // The store is bound to the application-wide context, so the flags read and written by
      // WarnAboutDpiIssue apply to every solution, not one.
      ContextBoundSettingsStore = settingsStore.BindToContextTransient(ContextRange.ApplicationWide);
      ContextBoundSettingsStore.GetValue((WarnAboutDpiIssueSettingsKey key) => key.IsDisabled);
    }
  }

  [ShellComponent(Instantiation.ActivatedSolutionWithLoadedProjects)]
  public class WarnAboutDpiIssue
  {
    /// <summary>
    /// Compared with CompareTo, so 10.0.15063.0 qualifies and 10.0.14393.0 does not, because the
    /// build number is lower.
    /// </summary>
    public static readonly Version Win10RS2Version = new(10, 0, 14933, 0);

    /// <summary>
    /// Looked up by reflection on System.Windows.Forms.Application; the field must exist for the
    /// platform check to pass.
    /// </summary>
    private const string MagicWinformsFieldName = "parkingWindowSupportsPMAv2";

    // The 'IsPerMonitorAware' option doesn't allow to get or set it's value in Settings page, but it's value can be obtained and changed by PropertiesEditor
    private const VsSettingsScope IsPerMonitorAwareScope = VsSettingsScope.VsSettingsScope_User;
    private const string IsPerMonitorAwareKeyPath = "General";
    private const string IsPerMonitorAwarePropertyName = "IsPerMonitorAware";

    /// <summary>
    /// Passed as the fallback to GetIntProperty; a returned value equal to it is logged as not set,
    /// and because it is nonzero it counts as enabled.
    /// </summary>
    private const int NotSetPropertyValue = 42;

    private const int RunAsIsButtonValue = 1;
    private const int FixAndRestartButtonValue = 2;

    public WarnAboutDpiIssue(ApplicationShutdownRequests shutdownRequests, VsSettingsEditor vsSettingsEditor,
      WarnAboutDpiIssueJitHelper helper, Lazy<IUIApplication> uiApplicationLazy, ILogger logger)
    {
      // Both checks run before the early return so that their diagnostics are always logged. The
      // settings flags are consulted only after both checks pass.
      var isDpiProblemPossible = IsDpiProblemPossible(logger);
      var isVsPerMonitorAwareEnabled = IsVsPerMonitorAwareEnabled(vsSettingsEditor, logger);

      if (!isDpiProblemPossible || !isVsPerMonitorAwareEnabled)
      {
        logger.Verbose("Warning dialog is not required.");
        return;
      }

      var store = helper.ContextBoundSettingsStore;
      if (store.GetValue((WarnAboutDpiIssueSettingsKey key) => key.IsDisabled))
      {
        logger.Verbose("Warning dialog is disabled.");
        return;
      }

      if (store.GetValue((WarnAboutDpiIssueSettingsKey key) => key.DoNotShow))
      {
        logger.Verbose("DoNotShow option is set. Skip warning dialog.");
        return;
      }

      logger.Verbose("Showing warning dialog.");

      var uiApplication = uiApplicationLazy.Value;
      var productName = uiApplication.WindowBranding.ProductDisplayName;

      var dialog = new TaskDialog
      {
        MainIcon = TaskDialogIconConverter.ConvertFrom(TaskDialogIcon.Warning),
        AllowDialogCancellation = false,
        Title = uiApplication.WindowBranding.MakeWindowCaption(Strings.CompatibilityWarning_Caption),
        Header = "Visual Studio PMA mode detected",
        Content = $"Visual Studio's option \"Optimize rendering for screens with different pixel densities\" is enabled. \n" +
                  $"It activates the \"Per-Monitor DPI Awareness\" mode in Visual Studio, and {productName}'s \n" +
                  $"tool windows might not display properly."
      };

      dialog.CommandLinks.Add(new TaskDialogButtonData(RunAsIsButtonValue, "_Run as is",
        "Note: " + productName + " may experience issues"));
      dialog.CommandLinks.Add(new TaskDialogButtonData(FixAndRestartButtonValue, "_Fix and Restart",
        "Disable the option and restart Visual Studio"));

      var footerPanel = new System.Windows.Controls.StackPanel();
      var doNotShowAgainCheckBox = new System.Windows.Controls.CheckBox
      {
        Content = "_Do not show this warning again",
      };
      footerPanel.AddChild(doNotShowAgainCheckBox);

      dialog.Footer = footerPanel;
      dialog.ShowFooter = true;

      dialog.Win32Owner = uiApplication.GetDialogOwnerHandle();
      dialog.Show();

      // The choice is saved whichever button was pressed, and before the result is inspected, so
      // it is kept even when the result cannot be read.
      if (doNotShowAgainCheckBox.IsChecked == true)
      {
        logger.Verbose("DoNotShow is selected. Saving the option.");
        store.SetValue((WarnAboutDpiIssueSettingsKey key) => key.DoNotShow, true);
      }

      // A missing result, or a value that is not an int, is treated like Run as is: nothing else
      // happens.
      if (dialog.Result.ButtonData?.Value is not int selectedButton)
      {
        logger.Verbose("Could not get dialog result. Run as is");
        return;
      }

      // Button values other than the two defined constants fall through the switch with no action.
      switch (selectedButton)
      {
        case RunAsIsButtonValue:
          logger.Verbose("Run as is");
          break;

        case FixAndRestartButtonValue:
          logger.Verbose("Fix and Restart");
          FixAndRestart(vsSettingsEditor, shutdownRequests, logger);
          break;
      }
    }

    private bool IsDpiProblemPossible(ILogger logger)
    {
      var isPerMonitorAwarePlatform = IsPerMonitorAwarePlatform(logger);
      var isPerMonitorAwareRuntime = IsPerMonitorAwareRuntime(logger);

      // Either condition alone is enough; for example, a per-monitor aware thread on an older OS
      // build still counts as a possible problem.
      return isPerMonitorAwarePlatform || isPerMonitorAwareRuntime;
    }

    private bool IsPerMonitorAwarePlatform(ILogger logger)
    {
      var platform = System.Environment.OSVersion.Platform;
      var version = System.Environment.OSVersion.Version;

      // Any exception from the reflection lookup is caught by the logger helper instead of
      // aborting the constructor.
      var magicFieldInfo = logger.CatchIgnore(() =>
        typeof(System.Windows.Forms.Application).GetField(MagicWinformsFieldName,
          BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic));

      logger.Verbose("OSVersion.Platform = {0}", platform);
      logger.Verbose("OSVersion.Version = {0}", version);
      logger.Verbose($"{MagicWinformsFieldName} exists? {magicFieldInfo != null}");

      // Logs the .NET Framework release for diagnostics only; failures are caught and logged as
      // warnings, and the outcome does not affect the result.
      logger.CatchWarn(() =>
      {
        var releaseNumber = FrameworkDetectionUtils.GetDotNetFrameworkReleaseNumber(InteractionContext.SolutionContext);
        var dotNetVersion =
          FrameworkDetectionUtils.TryGetDotNetFrameworkVersionString(InteractionContext.SolutionContext);
        if (dotNetVersion != null)
          logger.Verbose(".NET Framework {0} (Release {1})", dotNetVersion, releaseNumber);
        else
          logger.Verbose(".NET Framework Release {0}", releaseNumber);
      });

      // All three must hold: an NT platform, a version at or above Win10RS2Version, and the
      // WinForms field present.
      var isPerMonitorAwarePlatform = platform == PlatformID.Win32NT && version.CompareTo(Win10RS2Version) >= 0 && magicFieldInfo != null;

      logger.Verbose("Per monitor DPI aware platform? {0}", isPerMonitorAwarePlatform);
      return isPerMonitorAwarePlatform;
    }

    private bool IsPerMonitorAwareRuntime(ILogger logger)
    {
      var hostBehaviour = User32Dll.Helpers.GetThreadDpiHostingBehavior();
      var awareness = User32Dll.Helpers.GetAwarenessFromDpiAwarenessContext(User32Dll.Helpers.GetThreadDpiAwarenessContext());

      logger.Verbose("Thread DPI_AWARENESS = {0}", awareness);
      logger.Verbose("Thread DPI_HOSTING_BEHAVIOR = {0}", hostBehaviour.HasValue ? hostBehaviour.ToString()! : "<not supported>");

      // Requires both per-monitor awareness and mixed hosting. When hosting behaviour is
      // unsupported, the nullable value is null, the comparison is false, and the result is false.
      var isPerMonitorAwareRuntime = awareness == DPI_AWARENESS.DPI_AWARENESS_PER_MONITOR_AWARE &&
                                     hostBehaviour == DPI_HOSTING_BEHAVIOR.DPI_HOSTING_BEHAVIOR_MIXED;

      logger.Verbose("Per monitor DPI aware runtime? {0}", isPerMonitorAwareRuntime);
      return isPerMonitorAwareRuntime;
    }

    private bool IsVsPerMonitorAwareEnabled(VsSettingsEditor vsSettingsEditor, ILogger logger)
    {
      var propValueInt = vsSettingsEditor.GetIntProperty(IsPerMonitorAwareScope, IsPerMonitorAwareKeyPath, IsPerMonitorAwarePropertyName, NotSetPropertyValue);

      logger.Verbose(propValueInt == NotSetPropertyValue ? "IsPerMonitorAware is not set (default = True)" : string.Format("{0} = {1}", IsPerMonitorAwarePropertyName, propValueInt));

      // Only an explicit 0 means disabled; any other value, including the NotSetPropertyValue
      // fallback, means enabled.
      return propValueInt != 0;
    }

    private void FixAndRestart(VsSettingsEditor vsSettingsEditor, ApplicationShutdownRequests shutdownRequests, ILogger logger)
    {
      // Writes 0, which IsVsPerMonitorAwareEnabled reads as disabled on the next start.
      var setPropertySuccessfully = vsSettingsEditor.TrySetProperty(IsPerMonitorAwareScope, IsPerMonitorAwareKeyPath, IsPerMonitorAwarePropertyName, 0);

      logger.Verbose($"Reset {IsPerMonitorAwarePropertyName}. Success? {setPropertySuccessfully}. Restarting Visual Studio.");

      // The restart is requested even when the write failed; the outcome is only logged.
      shutdownRequests.ShutdownRequested(ApplicationShutdownRequests.ShutdownErrorStatus.Restart);
    }
  }
}
