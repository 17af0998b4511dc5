/*
 * Hosts a live templates explorer made of a filter panel above a template preview editor in a
 * vertical splitter, with a toolbar action bar docked at the top. When the filter panel's
 * selection changes, a preview update is queued under a read lock. Data rules expose the filter
 * panel, the current filter, the selected template and this control to actions. The toolbar asks
 * this control for those rules only once the control has been created, and it is customized in
 * OnCreateControl.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.Application.Settings.UserInterface;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.Controls;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Settings;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Templates;
using JetBrains.MelbeTra.LiveTemplates.UI;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.TextControl;
using JetBrains.UI.Icons;
using JetBrains.UI.ThemedIcons;
using JetBrains.UI.Wpf;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.PsiFeatures.UIInteractive.LiveTemplates.SrcView.TemplateEditor
{
  public partial class TemplatesExplorerTabControl : SafePanel, IDataRuleProvider
  {
    /// <summary>
    /// Key through which actions can get the filter panel from the data context.
    /// </summary>
    public static readonly DataConstant<TemplatesFilterPanel> TemplatesFilterPanelDataConstant =
      new DataConstant<TemplatesFilterPanel>("TemplatesFilterPanel");

    public static readonly DataConstant<TemplatesExplorerTabControl> TemplatesExplorerTabControlDataConstant =
      new DataConstant<TemplatesExplorerTabControl>("TemplatesExplorerTabControl");

    /// <summary>
    /// Comes from the passed lifetime via DefineWinFormsLifetime; every property, subscription and
    /// the action bar created in the constructor are bound to it.
    /// </summary>
    private readonly Lifetime myLifetime;
    private readonly IActionBar myActionBar;
    private readonly TemplatesFilterPanel myTemplatesPanel;
    private readonly IEnumerable<IDataRule> myDataRules;
    private readonly TemplateTextEditor myTemplatePreviewControl;
    private readonly JetBrains.PsiFeatures.UIInteractive.Core.DevExpressTreeView.SplittedContainer mySplitContainer;
    private readonly UserFriendlySettingsLayers myOptionsContextsForEditing;
    private readonly IUIApplication myUiapp;

    /// <summary>
    /// Wraps a settings layer for display in a combo box; ToString returns the layer's display
    /// name, or "&lt;noname&gt;" when that value is null.
    /// </summary>
    private class ContextListItem
    {
      private readonly string myDisplayName;

      public ContextListItem(UserFriendlySettingsLayer ufsl)
      {
        myDisplayName = ufsl.DisplayName.Value ?? "<noname>";
      }

      public override string ToString()
      {
        return myDisplayName;
      }
    }

    public readonly IProperty<bool> ShowPredefined;
    /// <summary>
    /// Both this and the store property start as null.
    /// </summary>
    private readonly IProperty<UserFriendlySettingsLayer> mySelectedFriendlyLayer;
    private readonly IProperty<IContextBoundSettingsStore> mySelectedContextBoundStore;
    public readonly Property<bool> SmartIsSelected;

    public TemplatesExplorerTabControl(Lifetime lifetime, WindowFrame windowFrame,
      TemplateApplicability applicability, UserFriendlySettingsLayers optionsContextsForEditing, [NotNull] IProperty<bool> controlIsVisible,
      IUIApplication uiapp) : base(uiapp)
    {
      myLifetime = this.DefineWinFormsLifetime(lifetime);
      myOptionsContextsForEditing = optionsContextsForEditing;
      myUiapp = uiapp;
      ShowPredefined = new Property<bool>(myLifetime, "TemplatesExplorerTabControl.ShowPredefined", false);
      mySelectedFriendlyLayer = new Property<UserFriendlySettingsLayer>(myLifetime, "TemplatesExplorerTabControl.SelectedFriendlyLayer", initialValue: null);
      mySelectedContextBoundStore = new Property<IContextBoundSettingsStore>(myLifetime, "TemplatesExplorerTabControl.SelectedContextBoundStore", initialValue: null);

      // This panel does not take focus itself, leaving focus to its child controls.
      SetStyle(ControlStyles.Selectable, false);
      // Starts on the default layer's store context; the quicklist appears only in the live
      // templates window, checkboxes only in the editor, and mnemonics only in the tab view.
      myTemplatesPanel = new TemplatesFilterPanel(myLifetime, new TemplatesExplorerParams
      {
        InitialStore = myOptionsContextsForEditing.DefaultLayer.SettingsStoreContext, Applicability = applicability,
        UseQuicklist = applicability == TemplateApplicability.InLiveTemplatesWindow,
        ShowCheckboxes = applicability == TemplateApplicability.InEditor,
        ShowMnemonics = applicability == TemplateApplicability.InLiveTemplatesTabView
      }, controlIsVisible);
      var editorControl = new EitherControl(myLifetime, myTemplatesPanel);

      myTemplatePreviewControl = new TemplateTextEditor(windowFrame, uiapp, TextControlHostedIn.WithinPanel)
        {Height = 200, Dock = DockStyle.Fill};
      // Applies the current theme now and again on every theme change until the lifetime ends.
      myTemplatePreviewControl.ApplyColorTheme(uiapp.Theming.GetCurrentColorTheme());
      uiapp.Theming.ColorThemeChanged.Advise(myLifetime, delegate
        {
          myTemplatePreviewControl.ApplyColorTheme(uiapp.Theming.GetCurrentColorTheme());
        }
      );

      // Stacks its panels vertically with Panel2 fixed, so on resize the preview keeps its height
      // and the filter panel takes the change; each panel can shrink to 20 pixels.
      mySplitContainer = new JetBrains.PsiFeatures.UIInteractive.Core.DevExpressTreeView.SplittedContainer(uiapp.Theming) {BorderStyle = BorderStyles.NoBorder, Horizontal = false, FixedPanel = SplitFixedPanel.Panel2, Dock = DockStyle.Fill};
      mySplitContainer.Panel1.MinSize = 20;
      mySplitContainer.Panel1.ShowCaption = false;
      mySplitContainer.Panel1.BorderStyle = BorderStyles.NoBorder;
      mySplitContainer.Panel2.MinSize = 20;
      mySplitContainer.Panel2.ShowCaption = false;
      mySplitContainer.Panel2.BorderStyle = BorderStyles.NoBorder;
      mySplitContainer.Margin = mySplitContainer.Panel1.Margin = mySplitContainer.Panel2.Margin = new Padding(0);
      mySplitContainer.Padding = mySplitContainer.Panel1.Padding = mySplitContainer.Panel2.Padding = new Padding(0);
      mySplitContainer.Panel1.Controls.Add(editorControl);
      mySplitContainer.Panel2.Controls.Add(myTemplatePreviewControl);
      Controls.Add(mySplitContainer);

      // The rule callback returns an empty array until the control is created, because the lookup
      // starts from this control.
      var barman = Shell.Instance.GetComponent<IActionBarManager>();
      myActionBar = barman.CreateActionBar(myLifetime, (IActionGroupDef) barman.ActionManager.Defs
        .GetActionDefById("LiveTemplatesToolWindow.Toolbar") , true,
          () => Created
            ? barman.ActionManager.DataContexts.FindDataRules.FindDataRulesInControl(ProvideActionBarOwner())
            : EmptyArray<IDataRule>.Instance);

      // Added after the splitter, so the action bar is docked first along the top and the
      // Fill-docked splitter takes the remaining space.
      myActionBar.Control.Control.Dock = DockStyle.Top;
      Controls.Add(myActionBar.Control);
      // Built once, but each lambda runs on every query, so the filter and selected template are
      // read fresh each time.
      myDataRules = DataRules
        .AddRule("TemplatesFilterPanel", TemplatesFilterPanelDataConstant, ctx => this.myTemplatesPanel)
        .AddRule("CurrentFilter", TemplatesFilterPanel.CurrentFilterDataConstant,
          ctx => myTemplatesPanel.GetCurrentFilter())
        .AddRule(
          "SelectedTemplate", TemplatesFilterPanel.SelectedTemplateDataConstant,
          ctx => myTemplatesPanel.GetSelectedTemplate())
        .AddRule<TemplatesExplorerTabControl>(
          "TemplatesExplorerTabControl", TemplatesExplorerTabControlDataConstant, ctx => this).ToList();

      // ExecuteOrQueueReadLock runs the update now or queues it, and binds it to the lifetime so
      // no update runs once the control is gone.
      myTemplatesPanel.SelectedTemplateChanged.Advise(myLifetime,
        _ => uiapp.ShellLocks.ExecuteOrQueueReadLock(myLifetime, "Update template preview",
          () => myTemplatePreviewControl.Template = myTemplatesPanel.GetSelectedTemplate()));

      SmartIsSelected = new Property<bool>(myLifetime, "TemplatesExplorerTabControl.SmartIsSelected", false);
    }

    /// <summary>
    /// Customizes the action bar only after base creation; any exception is logged rather than
    /// thrown, so the rest of the control still shows.
    /// </summary>
    protected override void OnCreateControl()
    {
      base.OnCreateControl();
      try
      {
        CustomizeActionBar(myActionBar);
      }
      catch (Exception ex)
      {
        Logger.LogException(ex);
      }
      
    }

    /// <summary>
    /// Widens the drop-down to fit the widest item text, never narrowing it. Example: DropDownWidth
    /// 120, items measuring 90 and 150, 12 items with MaxDropDownItems 8 and a 17-pixel scrollbar
    /// give 150 + 17 = 167.
    /// </summary>
    private void AdjustComboBoxWidth(object sender, EventArgs e)
    {
      ComboBox comboBox = (ComboBox) sender;
      Graphics textGraphics = comboBox.CreateGraphics();
      Font boxFont = comboBox.Font;
      int vertScrollBarWidth = comboBox.Items.Count > comboBox.MaxDropDownItems
        ? SystemInformation.VerticalScrollBarWidth
        : 0;
      int maxWidth = comboBox.DropDownWidth;
      // Every item must be a ContextListItem; any other item type throws InvalidCastException
      // here.
      foreach (ContextListItem item in ((ComboBox) sender).Items)
      {
        var text = item.ToString();
        var width = (int) textGraphics.MeasureString(text, boxFont).Width + vertScrollBarWidth;
        if (maxWidth < width)
        {
          maxWidth = width;
        }
      }

      comboBox.DropDownWidth = maxWidth;
      // Released only after measuring, because the loop uses it.
      textGraphics.Dispose();
    }

    /// <summary>
    /// The control whose data rules the action bar collects.
    /// </summary>
    private Control ProvideActionBarOwner()
    {
      return this;
    }

    /// <summary>
    /// Returns the rule list built in the constructor.
    /// </summary>
    public IEnumerable<IDataRule> GetDataRules()
    {
      return myDataRules;
    }
  }
}
