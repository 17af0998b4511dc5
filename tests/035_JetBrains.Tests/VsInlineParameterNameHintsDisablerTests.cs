/*
 * Checks the component that turns Visual Studio's parameter and type inline hints off in a Roslyn
 * workspace while a setting is on. Once it is constructed and the dispatcher has run, both
 * per-language options are off. It also posts a single notification whose command opens its
 * options page. Clearing the setting turns them back on, and setting it again turns them off
 * without a second notification. An option the user had already turned off stays off after the
 * restore.
 */
using System;
using JetBrains.Application.Notifications;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.SinceVs14RoslynAware.ProjectModel.RoslynWrapper;
using JetBrains.Platform.VisualStudio.SinceVs16RoslynAware.IntraTextAdornments;
using JetBrains.Threading;
using JetBrains.Util.Logging;
using JetBrains.VsIntegration.TextControl.IntraTextAdornments;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Options;
using NUnit.Framework;

namespace JetBrains.Platform.VisualStudio.SinceVs16RoslynAware.Tests
{
  /// <summary>Roslyn's inline hints options as Visual Studio's editor registers them.</summary>
  public static class InlineHintsOptions
  {
    /// <summary>
    /// Each option defaults to true, so an option that has been turned back on reads true.
    /// </summary>
    public static readonly PerLanguageOption<bool> EnabledForParameters = new PerLanguageOption<bool>("InlineHintsOptions", "EnabledForParameters", true);
    public static readonly PerLanguageOption<bool> EnabledForTypes = new PerLanguageOption<bool>("InlineHintsOptions", "EnabledForTypes", true);
    public static readonly Option<bool> DisplayAllHintsWhilePressingAltF1 = new Option<bool>("InlineHintsOptions", "DisplayAllHintsWhilePressingAltF1", true);
  }

  [TestFixture]
  public class VsInlineParameterNameHintsDisablerTests
  {
    private sealed class OptionsDialog : IOptionsDialogViewOwner
    {
      /// <summary>
      /// Records the page id last asked for, so the test can check which page the notification's
      /// command opened.
      /// </summary>
      public string Shown;
      public void Show(WindowModality modality, string pageId) => Shown = pageId;
    }

    [Test]
    public void TurnsVisualStudioHintsOffWhileTheSettingIsOnAndBackAfter()
    {
      var definition = new LifetimeDefinition();
      try
      {
        var workspace = new AdhocWorkspace();
        var store = new SettingsStore();
        var notifications = new UserNotifications();
        var dialog = new OptionsDialog();
        var locks = new ShellLocks();
        var forCSharp = new OptionKey(InlineHintsOptions.EnabledForParameters, LanguageNames.CSharp);
        var forVisualBasic = new OptionKey(InlineHintsOptions.EnabledForTypes, LanguageNames.VisualBasic);
        var altF1 = new OptionKey(InlineHintsOptions.DisplayAllHintsWhilePressingAltF1);
        // The user had turned one of the hints off already.
        workspace.TryApplyChanges(workspace.CurrentSolution.WithOptions(workspace.CurrentSolution.Options.WithChangedOption(altF1, false)));

        // The component is not kept in a variable; it acts on the workspace for the lifetime it is
        // given.
        new VsInlineParameterNameHintsDisabler(definition.Lifetime, new WorkspaceWrapper(workspace), notifications, dialog, store, locks,
          Logger.GetLogger("test"));
        // Runs the dispatcher for up to a second so that any work the component put on the main
        // thread is done before the asserts.
        JetDispatcher.Run(TimeSpan.FromSeconds(1));

        // The C# parameter key and the Visual Basic type key together show that both options are
        // turned off, each for more than one language.
        Assert.That(workspace.CurrentSolution.Options.GetOption(forCSharp), Is.EqualTo(false));
        Assert.That(workspace.CurrentSolution.Options.GetOption(forVisualBasic), Is.EqualTo(false));
        Assert.That(notifications.Notifications, Has.Count.EqualTo(1));
        // Running the notification's command opens the options page through the dialog owner.
        notifications.Notifications[0].Command.Execute();
        Assert.That(dialog.Shown, Is.EqualTo(VsInlineParameterNameHintsOptionsPage.PID));

        // Clearing the setting takes effect at once, with no further dispatcher run.
        store.SetValue((VsIntraTextAdornmentSettings s) => s.DisableVsParameterNameHints, false);
        Assert.That(workspace.CurrentSolution.Options.GetOption(forCSharp), Is.EqualTo(true));
        Assert.That(workspace.CurrentSolution.Options.GetOption(forVisualBasic), Is.EqualTo(true));
        // The Alt+F1 option, which the user had turned off before the component started, is not
        // switched on by the restore.
        Assert.That(workspace.CurrentSolution.Options.GetOption(altF1), Is.EqualTo(false));

        // Turned off again, the hints go off, and the user is not told a second time.
        store.SetValue((VsIntraTextAdornmentSettings s) => s.DisableVsParameterNameHints, true);
        Assert.That(workspace.CurrentSolution.Options.GetOption(forCSharp), Is.EqualTo(false));
        Assert.That(notifications.Notifications, Has.Count.EqualTo(1));
      }
      finally
      {
        // This runs even when an assert fails, and it ends the lifetime the component was given.
        definition.Terminate();
      }
    }
  }
}
