/*
 * Shows a modal WinForms dialog that hosts a WPF control for advanced code completion settings.
 * The control gets every IAdvancedCompletionOptionsProvider, ordered by OrderString. On opening,
 * the dialog asks each provider to save its current settings into one UserDataHolder. OK only
 * closes the dialog and keeps what was edited through the smart context. Cancel asks the providers
 * to restore from that holder before closing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Options;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.CodeCompletion.Settings;
using JetBrains.UI.Components;
using JetBrains.UI.CrossFramework;
using JetBrains.UI.CrossFramework.WPF;
using JetBrains.UI.Extensions;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Intellisense.Options
{
  public class AdvancedCompletionOptionsForm : Form
  {
    private readonly ISolution mySolution;
    /// <summary>
    /// The same context that the hosted control edits. Cancel passes it back to the providers so
    /// they restore into it.
    /// </summary>
    private readonly OptionsSettingsSmartContext mySmartContext;
    /// <summary>
    /// Snapshot of the provider settings taken at construction, before any edit. Cancel reads it
    /// back.
    /// </summary>
    private readonly UserDataHolder myDataHolder;
    private IContainer components;
    private Button myCancelButton;
    private Button myOkButton;
    private Panel myPanel;

    public AdvancedCompletionOptionsForm(Lifetime lifetime,
      ISolution solution,
      IUIApplication application,
      OptionsSettingsSmartContext smartContext)
    {
      mySolution = solution;
      mySmartContext = smartContext;
      InitializeComponent();
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterParent;
      // An owner is set only when a main window exists. Without one, the dialog still centers on
      // its parent but has no explicit owner.
      if (application.MainWindow != null)
        this.SetOwnerReliable(application.MainWindow.ActiveWindow.Value);
      application.WindowBranding.SetIconAndCaption(this, "Advanced code completion settings");

      var originalProviders = solution.GetComponents<IAdvancedCompletionOptionsProvider>().ToList();
      // The comparison is ordinal, so "B" sorts before "a". This list is the order the control
      // shows the providers in.
      originalProviders.Sort((a, b) => string.Compare(a.OrderString, b.OrderString, StringComparison.Ordinal));

      myDataHolder = new UserDataHolder();
      // The snapshot has to come before the control is created, so that it holds the settings as
      // they were before any edit.
      foreach (IAdvancedCompletionOptionsProvider provider in originalProviders)
        provider.SaveSettings(myDataHolder, smartContext);

      var control = new AdvancedCompletionSettingsControl(originalProviders, lifetime, smartContext);
      var host = new JetElementHost(control)
      {
        Dock = DockStyle.Fill
      };
      myPanel.Controls.Add(host);
    }

    private void OnOkButtonClick(object sender, EventArgs e)
    {
      DialogResult = DialogResult.OK;
    }

    private void OnCancelButtonClick(object sender, EventArgs e)
    {
      // The providers are fetched again here, unsorted. Each one reverts from the shared holder
      // through the smart context.
      var providers = mySolution.GetComponents<IAdvancedCompletionOptionsProvider>();
      foreach (var provider in providers)
        provider.RevertSettings(myDataHolder, mySmartContext);

      DialogResult = DialogResult.Cancel;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      myCancelButton = new Button();
      myOkButton = new Button();
      myPanel = new Panel();
      SuspendLayout();
      // 
      // myCancelButton
      // 
      myCancelButton.DialogResult = DialogResult.Cancel;
      myCancelButton.Location = new Point(510, 440);
      myCancelButton.Name = "myCancelButton";
      myCancelButton.Size = new Size(159, 48);
      myCancelButton.TabIndex = 0;
      myCancelButton.Text = "Cancel";
      myCancelButton.UseVisualStyleBackColor = true;
      myCancelButton.Click += OnCancelButtonClick;
      // 
      // myOkButton
      // 
      myOkButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      myOkButton.DialogResult = DialogResult.OK;
      myOkButton.Location = new Point(345, 440);
      myOkButton.Name = "myOkButton";
      myOkButton.Size = new Size(159, 48);
      myOkButton.TabIndex = 1;
      myOkButton.Text = "OK";
      myOkButton.UseVisualStyleBackColor = true;
      myOkButton.Click += OnOkButtonClick;
      // 
      // myPanel
      // 
      myPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      myPanel.Location = new Point(12, 12);
      myPanel.Name = "myPanel";
      myPanel.Size = new Size(658, 428);
      myPanel.TabIndex = 2;
      // 
      // AdvancedCompletionOptionsForm
      // 
      AutoScaleDimensions = new SizeF(12F, 25F);
      AutoScaleMode = AutoScaleMode.Font;
      ClientSize = new Size(682, 501);
      Controls.Add(myPanel);
      Controls.Add(myOkButton);
      Controls.Add(myCancelButton);
      MaximizeBox = false;
      MinimizeBox = false;
      Name = "AdvancedCompletionOptionsForm";
      Text = "Advanced completion settings";
      ResumeLayout(false);
    }
  }
}
