/*
 * Turns off Visual Studio's own Roslyn inline hint options while the DisableVsParameterNameHints
 * setting is true, and puts the user's values back when it turns false. The constructor looks up
 * the Roslyn option service and queues Initialize. Initialize resolves the hint options once
 * through EnsureOption and then watches the setting. Each time the setting turns on,
 * EnsureOriginalValues snapshots the current values into myOriginalValues, Disable writes false,
 * and Notify may show a one-time notice. When that watch ends, Restore writes the snapshot back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Notifications;
using JetBrains.Application.Parts;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Collections;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.SinceVs14RoslynAware.Hacks;
using JetBrains.Platform.VisualStudio.SinceVs14RoslynAware.ProjectModel.RoslynWrapper;
using JetBrains.ProjectModel;
using JetBrains.Util.Logging;
using JetBrains.VsIntegration.TextControl.IntraTextAdornments;
using JetBrains.Util;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Options;
using Microsoft.CodeAnalysis.Options;
using Microsoft.VisualStudio.Language.Intellisense;
// MelbeTra disable AssignNullToNotNullAttribute

namespace JetBrains.Platform.VisualStudio.SinceVs16RoslynAware.IntraTextAdornments
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class VsInlineParameterNameHintsDisabler
  {
    private readonly Lifetime myLifetime;
    private readonly UserNotifications myUserNotifications;
    private readonly IOptionsDialogViewOwner myOptionsDialogViewOwner;
    private readonly ISettingsStore mySettingsStore;
    private readonly IShellLocks myShellLocks;
    private readonly ILogger myLogger;
    private readonly IRoslynOptionService myOptionService;
    /// <summary>
    /// Resolved Roslyn options, filled once by EnsureOption; if it stays empty, Initialize returns
    /// without watching the setting.
    /// </summary>
    private readonly IList<IOption> myOptions = new List<IOption>();
    /// <summary>
    /// Values seen just before the last disable, one entry per option key. A per-language option
    /// adds a key for each of ourLanguages, so it yields two entries.
    /// </summary>
    private readonly Dictionary<OptionKey, bool> myOriginalValues = new Dictionary<OptionKey, bool>();

    private static readonly HashSet<string> ourLanguages = new HashSet<string>
    {
      "C#", // LanguageNames.CSharp
      "Visual Basic" // LanguageNames.VisualBasic
    };

    [UsedImplicitly]
    public VsInlineParameterNameHintsDisabler(Lifetime lifetime,
      WorkspaceWrapper workspaceWrapper,
      UserNotifications userNotifications,
      IOptionsDialogViewOwner optionsDialogViewOwner,
      ISettingsStore settingsStore,
      IShellLocks shellLocks,
      ILogger logger)
    {
      myLifetime = lifetime;
      myUserNotifications = userNotifications;
      myOptionsDialogViewOwner = optionsDialogViewOwner;
      mySettingsStore = settingsStore;
      myShellLocks = shellLocks;
      myLogger = logger;

      // When the workspace gives no option service, nothing is queued and the component does
      // nothing beyond logging the warning.
      myOptionService = RoslynOptionServiceFactory.TryGetOptionService(workspaceWrapper.Workspace);
      if (myOptionService != null)
      {
        // Initialize runs later through the shell lock queue, tied to the component lifetime,
        // instead of inside the constructor.
        shellLocks.Queue(myLifetime, "VsInlineParameterNameHintsSettingsManagerSinceVs16.Initialize", Initialize);
      }
      else
      {
        logger.Warn("Roslyn OptionService is not available. Skip disabling VS inline hints.");
      }
    }

    public void Initialize()
    {
      try
      {
        EnsureOption();
        if (!myOptions.Any())
          return;
        mySettingsStore
          .BindToContextLive(myLifetime, ContextRange.ApplicationWide)
          .GetValueProperty(myLifetime, (VsIntraTextAdornmentSettings s) => s.DisableVsParameterNameHints)
          .WhenTrueGuarded(myLifetime, myShellLocks, lt =>
          {
            // Records whether this activation changed anything, so the release step restores only
            // what it disabled.
            bool wasDisabled = false;
            // Bracket runs the first action now and the second when lt ends, which pairs each
            // disable with its restore.
            lt.Bracket(() =>
            {
              EnsureOriginalValues();
              // Example: if C# EnabledForParameters is true and Visual Basic is false, Any is
              // true, so both keys become false and Restore later puts back true and false. If
              // every value is already false, nothing is written or restored.
              if (myOriginalValues.Values.Any(v => v))
              {
                wasDisabled = true;
                Disable();
                Notify();
              }
            },
              () =>
              {
                if (wasDisabled) Restore();
              });
          });
      }
      catch (Exception e)
      {
        // Failures while resolving options or binding the setting are logged, and the hints are
        // left untouched.
        Logger.LogException(e);
      }
    }

    private void Notify()
    {
      var sink = mySettingsStore.BindToContextTransient(ContextRange.ApplicationWide);
      // The show flag is cleared before the notification is created, so the notice appears at most
      // once across activations.
      if (sink.GetValue((VsIntraTextAdornmentSettings s) => s.ShowVsParameterNameHintsDisableNotification))
      {
        sink.SetValue((VsIntraTextAdornmentSettings s) => s.ShowVsParameterNameHintsDisableNotification, false);
        myUserNotifications.CreateNotification(myLifetime,
          NotificationSeverity.INFORMATION,
          Resources.Strings.VisualStudioInlineHintsHaveBeenDisabled_Text,
          userLifetimeCommand: new UserNotificationCommand(Resources.Strings.Configure_Caption, () =>
          {
            try
            {
              // Opens the page registered under VsInlineParameterNameHintsOptionsPage.PID, where
              // the watched setting is edited.
              myOptionsDialogViewOwner.Show(WindowModality.TaskModal, VsInlineParameterNameHintsOptionsPage.PID);
            }
            catch (Exception e)
            {
              Logger.LogException(e);
            }
          }));
      }
    }

    private void Restore()
    {
      try
      {
        var options = myOptionService.GetOptions();
        // Changes are applied to one immutable options snapshot and committed with a single
        // SetOptions call; any exception is only logged.
        foreach (var (key, val) in myOriginalValues)
          options = options.WithChangedOption(key, val);
        myOptionService.SetOptions(options);
      }
      catch (Exception e)
      {
        Logger.LogException(e);
      }
    }

    private void Disable()
    {
      try
      {
        var options = myOptionService.GetOptions();
        // Only keys recorded by EnsureOriginalValues are set to false, so an option missing from
        // the snapshot is left alone.
        foreach (var k in myOriginalValues.Keys)
          options = options.WithChangedOption(k, false);
        myOptionService.SetOptions(options);
      }
      catch (Exception e)
      {
        Logger.LogException(e);
      }
    }

    private void EnsureOriginalValues()
    {
      // Current values are reread on every activation, so a change the user made while the setting
      // was off becomes the value restored next time.
      foreach (var option in myOptions)
      {
        if (option.IsPerLanguage)
        {
          // A per-language option needs one key per language name; any other option uses a single
          // key with no language.
          foreach (var key in ourLanguages.Select(language => new OptionKey(option, language)).ToArray())
          {
            var originalValue = myOptionService.GetOption<bool>(key);
            myOriginalValues[key] = originalValue;
          }
        }
        else
        {
          var key = new OptionKey(option);
          var originalValue = myOptionService.GetOption<bool>(key);
          myOriginalValues[key] = originalValue;
        }
      }
    }

    private void EnsureOption()
    {
      // Resolution runs once; a later call keeps the list built the first time.
      if (myOptions.Any())
        return;

      // KEEP IT IN A CONSISTENT ORDER
      var names = new[]
      {
        "EnabledForParameters", // shows the parameter name availability
	      "EnabledForTypes", // shows inferred type names used for "var"
	      "DisplayAllHintsWhilePressingAltF1",
      };

      var foundNames = new HashSet<string>();
      foreach (var name in names)
      {
        // see Microsoft.VisualStudio.Text.Internal.Adornments.FileLocalOptions.Storage.cs for registered options with names
        var inlineHintsOptionsByMethod = FindOption(myOptionService, "InlineHintsOptions", name);
        if (inlineHintsOptionsByMethod != null)
        {
          foundNames.Add(name);
          myOptions.Add(inlineHintsOptionsByMethod);
        }
      }

      // When every name is found among the registered options, the reflection lookups are skipped.
      if (myOptions.Count == names.Length)
        return;

      var inlineHintsOptionsViewByReflection = new VsRoslynOptionsFinderViaReflection("Microsoft.CodeAnalysis.LanguageServer.Protocol", "Microsoft.CodeAnalysis.InlineHints.InlineHintsOptionsStorage", myLogger);
      foreach (var name in names)
      {
        // foundNames.Add returns false for a name already resolved, so each name contributes at
        // most one option. The later reflection sources are tried in turn only while some name is
        // still missing.
        var option = inlineHintsOptionsViewByReflection.TryGetOption(name);
        if (option != null && foundNames.Add(name))
          myOptions.Add(option);
      }

      if (myOptions.Count == names.Length)
        return;

      var inlineHintsViewOptionsStorage = new VsRoslynOptionsFinderViaReflection("Microsoft.CodeAnalysis.EditorFeatures.Wpf", "Microsoft.CodeAnalysis.Editor.InlineHints.InlineHintsViewOptionsStorage", myLogger);
      foreach (var name in names)
      {
        var option = inlineHintsViewOptionsStorage.TryGetOption(name);
        if (option != null && foundNames.Add(name))
          myOptions.Add(option);
      }

      if (myOptions.Count == names.Length)
        return;

      var inlineHintsOptionsByReflection = new VsRoslynOptionsFinderViaReflection("Microsoft.CodeAnalysis.EditorFeatures", "Microsoft.CodeAnalysis.InlineHints.InlineHintsOptionsStorage", myLogger);
      foreach (var name in names)
      {
        var option = inlineHintsOptionsByReflection.TryGetOption(name);
        if (option != null && foundNames.Add(name))
          myOptions.Add(option);
      }

      if (myOptions.Count == names.Length)
        return;

      // deprecated, but keep for compatibility
      var insalineParameterNameHintsOption = FindOption(myOptionService, "FeatureOnOffOptions", "InlineParameterNameHints");
      if (insalineParameterNameHintsOption == null)
      {
        insalineParameterNameHintsOption = new VsRoslynOptionsFinderViaReflection("Microsoft.CodeAnalysis.EditorFeatures", "Microsoft.CodeAnalysis.Editor.Shared.Options.FeatureOnOffOptions", myLogger)
          .TryGetOption("InlineParameterNameHints");
      }
      if (insalineParameterNameHintsOption != null)
        myOptions.Add(insalineParameterNameHintsOption);
    }

    private static IOption? FindOption(IRoslynOptionService optionService, string feature, string name)
    {
      // Matches both Feature and Name by ordinal, case-sensitive comparison; returns null when no
      // registered option matches.
      return optionService.GetRegisteredOptions().FirstOrDefault(o => string.Equals(o.Feature, feature, StringComparison.Ordinal) && string.Equals(o.Name, name, StringComparison.Ordinal));
    }
  }
}
