/*
 * Builds an internal options page for two things: choosing between single-process and
 * out-of-process execution, and toggling protocol emulation settings. The page acts on those
 * choices when it is saved. The radio group edits a UI copy of the interop's IsOutOfProcess
 * property, and a combined watcher keeps the interop in a field only while the copy differs from
 * the real mode. Each emulation checkbox shows a restart note while its value differs from the
 * value it had when the page was built. While that is so, the checkbox's description is also held
 * in a set. OnOk offers the mode toggle first, then a restart for the listed settings, and queues
 * whichever action the user confirms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Environment;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Application.UI.Options.OptionsDialog.SimpleOptions;
using JetBrains.Application.UI.Options.OptionsDialog.SimpleOptions.ViewModel;
using JetBrains.DataFlow;
using static JetBrains.DataFlow.StandardPreconditions;
using JetBrains.IDE.UI.Extensions;
using JetBrains.IDE.UI.Options;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.Platform.RdFramework.Reflection;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.Actions.Internal;
using JetBrains.Rider.Model;
using JetBrains.Rider.Model.UIAutomation;
using JetBrains.TextControl;
using JetBrains.Threading;
using JetBrains.UI.RichText;
using JetBrains.Util;
using JetBrains.Util.Special;

namespace JetBrains.Platform.VisualStudio.Backend.Shell.Options
{
  [OptionsPage("OutOfProcessOptionsPage", "Out of Process Playground", typeof(CommonThemedIcons.Export), ParentId = "Internal")]
  [ZoneMarker(typeof(IInternalVisibilityZone), typeof(IRiderModelZone))]
  [ZoneMarker(typeof(IProjectModelZone), typeof(ITextControlsZone))]
  public class OutOfProcessOptionsPage : BeSimpleOptionsPage
  {
    private readonly ApplicationShutdownRequests myApplicationShutdownRequests;
    /// <summary>
    /// Descriptions of changed restart-only settings, listed in the restart prompt in OnOk.
    /// </summary>
    private readonly HashSet<ReadonlyToken> myHashRestartForSettings = new HashSet<ReadonlyToken>();
    /// <summary>
    /// Null while the UI choice matches the current mode. When the two differ it holds the interop,
    /// and OnOk treats a non-null value as the signal to offer the toggle.
    /// </summary>
    private IBackendToVisualStudioInternalShellActionsInterop myInteropIfShouldApplyOnOk;
    private readonly IUIApplication myUiapp;

    public OutOfProcessOptionsPage(Lifetime lifetime, OptionsPageContext optionsPageContext,
      OptionsSettingsSmartContext optionsSettingsSmartContext,
      IBackendToVisualStudioInternalShellActionsInterop backendToVisualStudioInternalShellActionsInterop,
      IUIApplication uiapp, ApplicationShutdownRequests applicationShutdownRequests)
      : base(lifetime, optionsPageContext, optionsSettingsSmartContext, true)
    {
      myUiapp = uiapp;
      myApplicationShutdownRequests = applicationShutdownRequests;
      AddHeader("Execution Mode");
      var propIsOop = backendToVisualStudioInternalShellActionsInterop.IsOutOfProcess.AsIProperty("IsOutOfProcess");
      // The radio group is bound to this copy, not to the interop property, so picking an option
      // does not switch the mode until the page is saved.
      var propIsOopUi = new Property<bool>("IsOopUi");
      propIsOop.FlowInto(lifetime, propIsOopUi);
      AddControlWithProperty(propIsOopUi,
        property => property.GetBeRadioGroup(lifetime, "How this runs",
          new RadioOptionPoint[]
          {
            new RadioOptionPoint(false, "Single Process", toolTip: "Classical mode.\nBackend and frontend run both within Visual Studio"),
            new RadioOptionPoint(true, "Out of Process", toolTip: "Experimental.\nBackend runs in a separate process outside of Visual Studio"),
          },
          rop => (bool) rop.Value, rop => rop.Text));
      // Item1 is the real mode and Item2 the UI choice. For example, if the real mode is false and
      // the user picks true, the field is set; picking false again resets it to null.
      propIsOop.Combine(propIsOopUi)
        .Change.Advise_HasNew(lifetime, args => myInteropIfShouldApplyOnOk =
          args.New.Item1 != args.New.Item2 ? backendToVisualStudioInternalShellActionsInterop : null);

      AddHeader("Emulation");
      // The emulation checkbox is disabled while Out of Process is selected in the UI.
      var inEmulationMode = AddBoolOption((OutOfProcessProtocolEmulationSettingsKey o) => o.IsInEmulationMode,
        "In-Process Protocol Emulation Mode").With<BeCheckbox>(o => AddBinding(o, BindingStyle.IsEnabledProperty,
          propIsOopUi, x => !x));
      using (Indent())
      {
        var propIsEmulating =
          inEmulationMode.Property.AsIProperty("IsInEmulationMode")
            .Select(lifetime, "NonNull", o => o.Value);

        AddCommentText("When not running real Out of Process, still sets up a protocol within the single process to emulate remote operations");
        AddRestartNote(inEmulationMode);
        // Delays are enabled only when Out of Process is not selected and emulation mode is
        // checked.
        var emulatingDelays = AddBoolOption((OutOfProcessProtocolEmulationSettingsKey o) => o.IsEmulatingDelays,
          "Delays in the Wire")
          .With(o => AddBinding(o, BindingStyle.IsEnabledProperty,
            PropertyBinding.CreateNot(propIsOopUi, lifetime, null).And(lifetime, propIsEmulating),
            x => x));
        AddCommentText("Emulate delays in the wire: messages will be reaching the other end of the emulated protocol after a slight delay");
        AddRestartNote(emulatingDelays);
      }

      void AddRestartNote(BeCheckbox check)
      {
        // The value is captured once at construction, so the note compares against the setting as
        // it was when the page opened, not against the last saved value.
        var initial = check.Property.Value.Value;
        var propIsDiff = check.Property.AsIProperty("CheckboxValue")
          .Select(lifetime, "IsDiff", act => act != initial);
        CreateCommentText("(Only applies after restart — will prompt on Save)")
          .With(text => AddControl(text))
          .With(text => AddBinding(text, BindingStyle.IsVisibleProperty, propIsDiff, x => x));
        // For each period in which the value differs, the description is added under that period's
        // lifetime lt.
        propIsDiff.WhenTrue(lifetime,
          lt => myHashRestartForSettings.Add(lt, new ReadonlyToken(check.Description.GetText())));
      }
    }

    public override bool OnOk()
    {
      // If the base save fails, no prompt is shown and the page reports failure.
      if (!base.OnOk())
        return false;

      // The mode switch takes priority: if it is confirmed, the settings list is never shown. If
      // it is cancelled, the settings check below still runs.
      if (myInteropIfShouldApplyOnOk != null &&
          MessageBox.ShowOKCancel("You have toggled the Out of Process mode.\n\nA restart is required to make this change.", null))
      {
        // Queued under Lifetime.Eternal with a 0.3 second delay, so the queued toggle is not tied
        // to this page's lifetime. Its task is not awaited.
        myUiapp.Threading.QueueAt(Lifetime.Eternal, "ApplyOopSwitch", TimeSpan.FromSeconds(0.3),
          () => myInteropIfShouldApplyOnOk.ToggleOutOfProcessAsync().NoAwait());
        return true;
      }
      if (!myHashRestartForSettings.IsEmpty())
      {
        // Builds one bullet line per changed setting, joined with newlines.
        String restartMessage =
          myHashRestartForSettings.Select(rt => $"• {rt}").AggregateString("\n");
        if (MessageBox.ShowOKCancel("You have changed these properties:\n" + restartMessage + "\n\nA restart is required to make this change.", null))
        {
          myUiapp.Threading.QueueAt(Lifetime.Eternal, "RestartOnPropChange", TimeSpan.FromSeconds(0.3),
            () => myApplicationShutdownRequests.ShutdownRequested(ApplicationShutdownRequests.ShutdownErrorStatus.Restart));
          return true;
        }
      }
      // Cancelling either prompt still returns true, so the settings stay saved and only the
      // switch or restart is skipped.
      return true;
    }
  }
}
