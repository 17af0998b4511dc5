/*
 * Shows a modal dialog where the user picks a live template from a filter panel and, for surround
 * templates, can also add it to a quick list. The constructor loads the quick lists from the bound
 * settings store, hosts the filter panel and wires its selection changes to UpdateUI. UpdateUI
 * keeps the OK button, checkbox and quick list combo in step with the selection. ShowDialog
 * returns the selected template on OK, and the OK click handler writes the optional quick list
 * addition back to the store.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using JetBrains.Annotations;
using JetBrains.Application.Settings;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Help;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.QuickLists;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Settings;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Support;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.SurroundTemplates;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Templates;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.Components;
using JetBrains.UI.Extensions;
using JetBrains.UI.StdApplicationUI;
using JetBrains.UI.Utils;
using JetBrains.Util.Logging;
using JetBrains.Util.NetFX.Interop;

namespace JetBrains.PsiFeatures.UIInteractive.LiveTemplates
{
  public class TemplateChooserDialog : Form
  {
    private readonly Container components;
    private Label label1;
    private Panel myTemplatesPanel;
    private readonly Application.Settings.IContextBoundSettingsStore myBoundStore;
    /// <summary>
    /// Holds the quick lists whose stored data existed at construction, each paired with its
    /// support; UpdateUI filters this snapshot for each selected template.
    /// </summary>
    private readonly ICollection<SupportedQuickList> myQuickLists;
    private readonly StoredTemplatesProvider myStoredTemplatesProvider;
    private JetBrains.UI.Controls.SaveStateCheckBox myAddToQuicklistCheckbox;
    private Button myCancelButton;
    private Button myOKButton;
    private ComboBox myQuickListsComboBox;
    private readonly Lifetimes.Lifetime myLifetime;
    /// <summary>
    /// Cleared when myLifetime ends, so Template then yields null instead of reaching the panel.
    /// </summary>
    private PsiFeatures.UIInteractive.LiveTemplates.SrcView.TemplateEditor.TemplatesFilterPanel myFilterPanel;

    /// <summary>
    /// Binds the global settings store to the given data context for as long as the lifetime lasts,
    /// then passes it to the store-taking constructor.
    /// </summary>
    public TemplateChooserDialog(Lifetimes.Lifetime lifetime, IEnumerable<QuickListSupport> quickListSupports, IEnumerable<ITemplateScopePoint> realScopePoints,
      Func<Lifetimes.Lifetime, Application.DataContext.DataContexts, Application.DataContext.IDataContext> dataContext, TemplateApplicability applicability)
      : this(quickListSupports, realScopePoints, Shell.Instance.GetComponent<Application.Settings.ISettingsStore>().BindToContextLive(lifetime,
        Application.Settings.ContextRange.Smart(dataContext), Application.Settings.BindToContextFlags.Normal), applicability)
    {
    }

    public TemplateChooserDialog(IEnumerable<QuickListSupport> quickListSupports, IEnumerable<ITemplateScopePoint> realScopePoints,
      [NotNull] Application.Settings.IContextBoundSettingsStore boundStore, TemplateApplicability applicability)
    {
      if (boundStore == null)
        throw new ArgumentException("boundStore == null");

      myLifetime = this.DefineWinFormsLifetime();
      myBoundStore = boundStore;
      myStoredTemplatesProvider = StoredTemplatesProvider.Instance;
      myQuickLists = new List<SupportedQuickList>();
      InitializeComponent();

      // Quick lists with no stored data are left out, so they never appear in the combo.
      foreach (var quickListSupport in quickListSupports)
      {
        var myStored = myStoredTemplatesProvider.LoadQuickList(myBoundStore, quickListSupport.MainPoint.QuickListUID);
        if (myStored != null)
          myQuickLists.Add(new SupportedQuickList(quickListSupport, myStored.QuickList));
      }

      // The panel neither shows checkboxes nor listens to settings events, and it reads templates
      // from the bound store given here.
      var filterParams = new PsiFeatures.UIInteractive.LiveTemplates.SrcView.TemplateEditor.TemplatesExplorerParams
      {
        Applicability = applicability,
        ShowCheckboxes = false,
        UseQuicklist = false,
        RealScopePoints = realScopePoints,
        InitialStore = myBoundStore,
        ListenSettingsEvents = false
      };
      myFilterPanel = new PsiFeatures.UIInteractive.LiveTemplates.SrcView.TemplateEditor.TemplatesFilterPanel(myLifetime, filterParams, null);
      myLifetime.AddAction(() => { myFilterPanel = null; });

      // UpdateUI runs once when the panel has loaded and then on each selection change, both tied
      // to myLifetime.
      myFilterPanel.WhenLoadedOnce(myLifetime, () =>
      {
        Logger.Catch(() =>
        {
          UpdateUI();
          myFilterPanel.SelectedTemplateChanged.Advise(myLifetime, UpdateUI);
        });
      });

      myTemplatesPanel.Controls.Add(new EitherControl(myLifetime, myFilterPanel));

      // The quick list controls are shown only when choosing surround templates.
      if (applicability != TemplateApplicability.Surround)
      {
        myQuickListsComboBox.Hide();
        myAddToQuicklistCheckbox.Hide();
      }
    }

    [CanBeNull]
    private Template Template => myFilterPanel?.GetSelectedTemplate();

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    [CanBeNull]
    public Template ShowDialog(IUIApplication uiapp)
    {
      // Similar to modeless windows, modal windows also activate the last-activated-window when exiting,
      // which means that the main window will immediately go to the back again. Work around it by ensuring
      // that all windows lose focus before showing the dialog.
      uiapp.WindowBranding.SetIconAndHelp(this, Shell.Instance.GetComponent<Application.UI.Help.HelpSystem>(), "Reference__Choose_Template");
      var parentWindow = uiapp.MainWindow.TryGetActiveWindow();
      parentWindow.ForceWindowsLoseFocus();

      // The selection is returned only on OK; cancelling or closing yields null.
      if (ShowDialog(parentWindow) == DialogResult.OK)
      {
        return Template;
      }

      return null;
    }

    /// <summary>
    /// Example: with three quick lists, where one rejects the template's context and one already
    /// holds it, the combo gets one item at index 0 and the checkbox is enabled. If no list is
    /// left, the checkbox is disabled.
    /// </summary>
    private void UpdateUI()
    {
      var template = Template;
      myOKButton.Enabled = template != null;

      myQuickListsComboBox.Items.Clear();
      if (template != null)
      {
        foreach (var item in myQuickLists.Where(obj =>
          obj.QuickListSupport.AcceptTemplateContext(template.Context)
          && !obj.QuickList.Contains(new TemplateReference(template))))
        {
          myQuickListsComboBox.Items.Add(item);
        }

        if (myQuickListsComboBox.Items.Count > 0)
        {
          myAddToQuicklistCheckbox.Enable();
          myQuickListsComboBox.SelectedIndex = 0;
        }
        else
          myAddToQuicklistCheckbox.Disable();
      }
      else
        myAddToQuicklistCheckbox.Disable();
    }

    /// <summary>
    /// Runs when OK is clicked and does nothing unless the add-to-quicklist checkbox is both
    /// enabled and checked.
    /// </summary>
    private void myOKButton_Click(object sender, EventArgs e)
    {
      if (!myAddToQuicklistCheckbox.Enabled ||
          !myAddToQuicklistCheckbox.Checked)
        return;

      var template = Template;
      Logger.Assert(template != null, "Template != null");
      if (template == null)
        return;

      // The quick list is reloaded from the store by the chosen item's UID, not taken from the
      // snapshot, so the save writes the current stored contents plus the new template.
      var quicklist = myStoredTemplatesProvider.LoadQuickList(myBoundStore, ((SupportedQuickList)myQuickListsComboBox.SelectedItem).MainPoint.QuickListUID);
      if (quicklist == null)
        return;

      // Skips the save when the list already has a reference with the same template UID.
      if (quicklist.TemplateReferences.Any(reference => reference.UID.Equals(template.UID)))
        return;
      quicklist.QuickList.Add(template);
      quicklist.SaveToStore(myBoundStore);
    }

    #region Windows form

    /// <summary>
    /// Positions and sizes are given in unscaled units and applied again through the DPI resolution
    /// each time it changes, which is why AutoScaleMode is None.
    /// </summary>
    private void InitializeComponent()
    {
      myTemplatesPanel = new Panel();
      label1 = new Label();
      myAddToQuicklistCheckbox = new JetBrains.UI.Controls.SaveStateCheckBox();
      myCancelButton = new Button();
      myOKButton = new Button();
      myQuickListsComboBox = new ComboBox();
      this.SuspendLayout();
      // 
      // myTemplatesPanel
      // 
      myTemplatesPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      myTemplatesPanel.Name = "myTemplatesPanel";
      myTemplatesPanel.TabIndex = 1;
      // 
      // label1
      // 
      label1.Name = "label1";
      label1.TabIndex = 0;
      label1.Text = "Available &templates:";
      // 
      // myAddToQuicklistCheckbox
      // 
      myAddToQuicklistCheckbox.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
      myAddToQuicklistCheckbox.Name = "myAddToQuicklistCheckbox";
      myAddToQuicklistCheckbox.TabIndex = 2;
      myAddToQuicklistCheckbox.Text = "&Add to quicklist";
      myAddToQuicklistCheckbox.CheckedChanged += new EventHandler(myAddToQuicklistCheckbox_CheckedChanged);
      // 
      // myCancelButton
      // 
      myCancelButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
      myCancelButton.DialogResult = DialogResult.Cancel;
      myCancelButton.Name = "myCancelButton";
      myCancelButton.TabIndex = 4;
      myCancelButton.Text = "Cancel";
      // 
      // myOKButton
      // 
      myOKButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
      myOKButton.DialogResult = DialogResult.OK;
      myOKButton.Name = "myOKButton";
      myOKButton.TabIndex = 3;
      myOKButton.Text = "OK";
      myOKButton.Click += new EventHandler(this.myOKButton_Click);
      // 
      // myQuickListsComboBox
      // 
      myQuickListsComboBox.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
      myQuickListsComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
      myQuickListsComboBox.Enabled = false;
      myQuickListsComboBox.FormattingEnabled = true;
      myQuickListsComboBox.Name = "myQuickListsComboBox";
      myQuickListsComboBox.TabIndex = 5;
      // 
      // TemplateChooserDialog
      // 
      AcceptButton = myOKButton;
      CancelButton = myCancelButton;
      Controls.Add(myQuickListsComboBox);
      Controls.Add(myOKButton);
      Controls.Add(myCancelButton);
      Controls.Add(myAddToQuicklistCheckbox);
      Controls.Add(label1);
      Controls.Add(myTemplatesPanel);
      MaximizeBox = false;
      MinimizeBox = false;
      Name = "TemplateChooserDialog";
      ShowInTaskbar = false;
      SizeGripStyle = SizeGripStyle.Hide;
      StartPosition = FormStartPosition.CenterParent;
      Text = "Choose Template";
      AutoScaleMode = AutoScaleMode.None;

      this.SetFontLive(Shell.Instance.GetComponent<IUIApplication>());

      var dpiResolution = DpiResolutions.FromWindowsFormsFormLive(this);
      dpiResolution.Change.Advise_HasNew(args =>
      {
        var resolution = args.New;

        this.SuspendLayout();

        myTemplatesPanel.Location = new Point(8, 24).ToWinFormsPointRounded(resolution);
        myTemplatesPanel.Size = new Size(520, 307).ToWinFormsSize(resolution);

        label1.Location = new Point(8, 8).ToWinFormsPointRounded(resolution);
        label1.Size = new Size(192, 16).ToWinFormsSize(resolution);

        myAddToQuicklistCheckbox.Location = new Point(8, 337).ToWinFormsPointRounded(resolution);
        myAddToQuicklistCheckbox.Size = new Size(152, 24).ToWinFormsSize(resolution);

        myCancelButton.Location = new Point(456, 363).ToWinFormsPointRounded(resolution);
        myCancelButton.Size = new Size(75, 23).ToWinFormsSize(resolution);

        myOKButton.Location = new Point(376, 363).ToWinFormsPointRounded(resolution);
        myOKButton.Size = new Size(75, 23).ToWinFormsSize(resolution);

        myQuickListsComboBox.Location = new Point(8, 365).ToWinFormsPointRounded(resolution);
        myQuickListsComboBox.Size = new Size(360, 21).ToWinFormsSize(resolution);

        ClientSize = new Size(536, 393).ToWinFormsSize(resolution);

        this.ResumeLayout(false);
        this.PerformLayout();
      });

      this.ResumeLayout(false);
      this.PerformLayout();
    }

    /// <summary>
    /// The combo is usable only while the checkbox is both checked and enabled.
    /// </summary>
    private void myAddToQuicklistCheckbox_CheckedChanged(object sender, EventArgs e)
    {
      myQuickListsComboBox.Enabled = myAddToQuicklistCheckbox.Checked && myAddToQuicklistCheckbox.Enabled;
    }
    #endregion
  }
}
