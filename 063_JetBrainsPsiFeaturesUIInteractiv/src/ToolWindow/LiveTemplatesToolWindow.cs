/*
 * Supplies a templates tool window and three menu actions. The constructor registers a factory
 * with the tool window manager, and each tool window instance gets a tab strip with three pages:
 * normal, surround and file templates. Each page holds a templates explorer control whose
 * visibility property follows both the window's visibility and whether that page is the selected
 * tab. The actions open the settings-layers dialog, return false from Update while doing nothing,
 * and toggle the predefined-templates filter on the explorer control found in the data context.
 */
using System;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Components;
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.Application.Settings.UserInterface;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls.TabStripView;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.UIInteractive.LiveTemplates.SrcView.TemplateEditor;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Settings;
using JetBrains.MelbeTra.LiveTemplates.Resources;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.Controls.TabStripView;
using JetBrains.Util;
using JetBrains.Util.dataStructures;

namespace JetBrains.PsiFeatures.UIInteractive.LiveTemplates.ToolWindow
{
  [ShellComponent, ZoneMarker(typeof(IUIInteractiveEnvZone))]
  internal class LiveTemplatesToolWindow
  {
    /// <summary>
    /// Registers CreateControl as the factory for every window instance of the descriptor's class,
    /// for as long as this shell component lives; each instance passes in its own lifetime, lt.
    /// </summary>
    public LiveTemplatesToolWindow(Lifetime lifetime, ToolWindowManager toolWindowManager, LiveTemplatesToolWindowDescriptor descriptor, ISettingsStore settingsStore, IUIApplication environment)
    {
      toolWindowManager.Classes[descriptor]
        .RegisterInstance(lifetime, null, null, (lt, twi) => CreateControl(lt, settingsStore, twi, environment));
    }

    /// <summary>
    /// Drives prop from twi.Visible and from whether page is the selected tab. pageIsActive starts
    /// from the current selection and is recomputed on every SelectedItemChanged event.
    /// </summary>
    private static void WireTabStripVisibilityIntoProperty(Lifetime lifetime, ToolWindowInstance twi, TabStripView tabStrip, TabStripItem page, IProperty<bool> prop)
    {
      var pageIsActive = new Property<bool>(lifetime, "pageIsActive", tabStrip.ViewModel.SelectedItem == page);
      tabStrip.ViewModel.SelectedItemChanged += (sender, args) => { pageIsActive.Value = tabStrip.ViewModel.SelectedItem == page; };
      PropertyBinding.CreateAndMultibinding(lifetime, twi.Visible, pageIsActive, prop);
    }

    /// <summary>
    /// Returns the tab strip at once. Its pages are added only when the read-lock callback runs,
    /// which can be later than this return.
    /// </summary>
    private static EitherControl CreateControl(Lifetime lifetime, ISettingsStore settingsStore, ToolWindowInstance twi, IUIApplication environment)
    {
      var control = new TabStripView {AllowOverflowing = false, AllowReordering = false, HasSeparators = true, ContextMenu = null, ViewModel = new TabStripViewModel()};
      environment.ShellLocks.ExecuteOrQueueReadLock(lifetime, "LiveTemplatesTabStrip.Init", () =>
      {
        // This one layers object is shared by all three explorer controls.
        var layers = new UserFriendlySettingsLayers(lifetime, settingsStore);

        var isVisible1 = new Property<bool>(lifetime, "LiveTemplatesControl.IsVisible");
        // Each explorer control gets its own child frame of the window frame, plus the visibility
        // property that is wired to its page two lines below.
        var templatesControl = new TemplatesExplorerTabControl(lifetime, twi.WindowFrame.CreateChildFrame(), TemplateApplicability.NORMAL, layers, isVisible1, environment);
        var normalPage = new TabStripItem(control.ViewModel) {Content = templatesControl, Closable = false, Header = "Live Templates", Pinnable = false};
        WireTabStripVisibilityIntoProperty(lifetime, twi, control, normalPage, isVisible1);
        control.ViewModel.Items.Add(lifetime, normalPage);
        // Only the normal page is selected explicitly. The surround and file pages are added
        // without changing the selection.
        control.ViewModel.SelectedItem = normalPage;

        var isVisible2 = new Property<bool>(lifetime, "SurroundTemplatesControl.IsVisible");
        var surroundTemplatesControl = new TemplatesExplorerTabControl(lifetime, twi.WindowFrame.CreateChildFrame(), TemplateApplicability.SURROUND, layers, isVisible2, environment);
        var surroundPage = new TabStripItem(control.ViewModel) {Content = surroundTemplatesControl, Closable = false, Header = "Surround Templates", Pinnable = false};
        WireTabStripVisibilityIntoProperty(lifetime, twi, control, surroundPage, isVisible2);
        control.ViewModel.Items.Add(lifetime, surroundPage);

        var isVisible3 = new Property<bool>(lifetime, "FileTemplatesControl.IsVisible");
        var fileTemplatesControl = new TemplatesExplorerTabControl(lifetime, twi.WindowFrame.CreateChildFrame(), TemplateApplicability.FILE, layers, isVisible3, environment);
        var fileTemplatesPage = new TabStripItem(control.ViewModel) {Content = fileTemplatesControl, Closable = false, Header = "File Templates", Pinnable = false};
        WireTabStripVisibilityIntoProperty(lifetime, twi, control, fileTemplatesPage, isVisible3);
        control.ViewModel.Items.Add(lifetime, fileTemplatesPage);
      });


      // The wrapper uses the same lifetime as the pages and bindings built above.
      return new EitherControl(lifetime, control);
    }
  }

  [Action("LiveTemplates.ManageProviders", "Manage Layers...", Icon = typeof (LiveTemplatesThemedIcons.ManageLayers), Id = 2453)]
  public class ManageProvidersActionHandler : IExecutableAction
  {
    /// <summary>
    /// Returns true on every call and never consults nextUpdate.
    /// </summary>
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var settingsLayersDialogOwner = Shell.Instance.GetComponent<SettingsLayersDialogOwner>();
      var threading = Shell.Instance.GetComponent<IThreading>();

      // When the context carries no modality, Modal is used.
      var modality = (context.GetData(WindowModalityDataConstants.ShowDialogModality) ?? new Boxed<WindowModality>(WindowModality.Modal)).Value;
      switch (modality)
      {
        case WindowModality.None:
          // A non-modal dialog is shown directly, inside this call.
          settingsLayersDialogOwner.Show(WindowModality.None);
          break;
        case WindowModality.Modal:
          // The modal dialog is deferred until the thread is not guarded. It uses the eternal
          // lifetime, so the queued show is not bound to any lifetime.
          threading.ExecuteOrQueueWhenNotGuarded(Lifetime.Eternal, "ShowOptions",
            () => { settingsLayersDialogOwner.Show(WindowModality.Modal); });
          break;
        default:
          // Any modality other than None or Modal is rejected with an exception.
          throw new ArgumentOutOfRangeException("modality", modality, "Unexpected modality flag value.");
      }
    }
  }

  [Action("LiveTemplates.RestoreOriginal", "Restore Original Version", Id = 305)]
  public class RestoreOriginalActionHandler : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // Returns false on every call and ignores the context.
      return false;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      //noop
    }
  }

  [Action("TemplatesExplorer.Filter.ShowPredefined", "Show Predefined Templates", Icon = typeof(LiveTemplatesThemedIcons.ShowPredefinedTemplates), Id = 2452)]
  public class ShowPredefinedTemplatesAction : ICheckableAction
  {
    public bool Update(IDataContext context, CheckedActionPresentation presentation)
    {
      // The explorer control is looked up in the data context, so this action only works where
      // such a control is present.
      var control = context.GetData(TemplatesExplorerTabControl.TemplatesExplorerTabControlDataConstant);

      // With no explorer control in the context, Update returns false and the checked state is
      // left unchanged.
      if (control == null)
        return false;

      // While smart mode is selected, the item is shown as checked and Update returns false,
      // whatever ShowPredefined holds.
      if (control.SmartIsSelected.Value)
      {
        presentation.Checked = true;
        return false;
      }
      // Otherwise the check mark mirrors ShowPredefined; for example, when ShowPredefined is false
      // the item appears unchecked and Update returns true.
      presentation.Checked = control.ShowPredefined.Value;
      return true;
    }

    public void Execute(IDataContext context)
    {
      var control = context.GetData(TemplatesExplorerTabControl.TemplatesExplorerTabControlDataConstant);

      if (control == null)
        return;

      // Flips the flag. Execute does not test SmartIsSelected itself.
      control.ShowPredefined.Value = !control.ShowPredefined.Value;
    }
  }
}
