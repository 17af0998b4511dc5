/*
 * Shows the advanced find-usages scope selector as a dialog. The scope selector control comes from
 * the base host and is bound to the model's data. It is wrapped in a dialog with a caption, an OK
 * button labelled with the Find text, and a Cancel button. The dialog's result is then mirrored
 * into the model.
 */
using JetBrains.Application;
using JetBrains.Application.Components;
using JetBrains.Application.Navigation.Goto.GotoAction;
using JetBrains.Application.Parts;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Help;
using JetBrains.Application.UI.TreeModel;
using JetBrains.DataFlow;
using JetBrains.IDE.UI;
using JetBrains.IDE.UI.Extensions;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.MelbeTra.Features.Navigation.Features.FindUsagesAdvanced;
using JetBrains.MelbeTra.Features.Navigation.Resources;
using JetBrains.MelbeTra.Features.NullnessAnnotations.Resources;
using JetBrains.Rider.Model.UIAutomation;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.Util.Vector;
using JetBrains.DataFlow.Collections.Viewable;
using JetBrains.MelbeTra.Features.Navigation.UsageStatistics;
using JetBrains.MelbeTra.Feature.Services.Altering;
using JetBrains.MelbeTra.Feature.Services.Navigation.Options;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Navigation.Features.FindUsagesAdvanced
{
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  public class InteractiveAdvancedSearchingHostImpl : InteractiveAdvancedSearchingHost
  {
    private readonly Lifetime myLifetime;
    private readonly IDialogHost myDialogHost;
    public InteractiveAdvancedSearchingHostImpl(Lifetime lifetime, ISettingsStore settingsStore, IDialogHost dialogHost,
      IIconHost iconHost, ILazy<OccurrenceStyles> occurrenceStyles, ILazy<HelpSystem> helpSystem)
      : base(settingsStore, iconHost, occurrenceStyles, helpSystem)
    {
      myLifetime = lifetime;
      myDialogHost = dialogHost;
    }

    /// <summary>
    /// The lifetime bounds the dialog's buttons and the result binding. When it ends, model.Result
    /// stops following the dialog.
    /// </summary>
    private BeDialog GetScopeSelectorDialog(in Lifetime lifetime,
      DialogModel<ScopeSelectorModel> model)
    {
      // Each builder step is registered against the same lifetime, so the control, buttons and
      // dialog all go away together.
      var dialog = GetScopeSelectorControl(lifetime, model.DataModel)
        .InDialog(
          JetBrains.MelbeTra.Features.Navigation.Resources.Strings.SearchProperties_Caption, "ScopeSelectorDialog")
        .WithOkButton(lifetime, null, null, findText: JetBrains.MelbeTra.Features.Navigation.Resources.Strings.Find_Text)
        .WithCancelButton(lifetime, null);
      // Copies dialog.Result into model.Result for the given lifetime. Callers read the outcome
      // from the model, not from the returned dialog.
      Platform.RdFramework.Util.PropertyBridgeEx.FlowInto(dialog.Result, lifetime, model.Result);
      return dialog;
    }
  }
}
