/*
 * Shows a modal form where the user picks which automatically inserted fields to keep in a
 * template being built, and which context the template applies to. The constructor puts a template
 * text editor and a field selection control into designer panels. Each selection change rebuilds
 * the preview from the template's stored text plus the changes of the selected fields. Clicking OK
 * writes that text and the chosen context into the shared template object; Cancel leaves it
 * untouched.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Builder;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Context;
using JetBrains.MelbeTra.LiveTemplates.TemplateBuilder;
using JetBrains.MelbeTra.LiveTemplates.UI;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.TextControl;

namespace JetBrains.PsiFeatures.UIInteractive.LiveTemplates
{
  public class FieldsSelectionDialog : Form
  {
    /// <summary>
    /// First item of the context combo; OKButtonClick turns it back into a null context.
    /// </summary>
    private const string NoContext = "Everywhere";
    private readonly Container components;
    private readonly FieldSelectionControl myFieldSelectionControl;

    private readonly TemplateBuildingData myTemplateBuildingData;
    private readonly TemplateTextEditor myTemplateTextEditor;
    private Button myCancelButton;
    private ComboBox myContextCombo;
    private Label myLabel1;
    private Label myLabel2;
    private Label myLabel3;
    private Label myLabel4;
    private Button myOKButton;
    private Panel myTextPanel;
    private Panel myVariablesPanel;


    public FieldsSelectionDialog(TemplateBuildingData templateBuildingData, IUIApplication environment)
    {
      myTemplateBuildingData = templateBuildingData ?? throw new ArgumentNullException(nameof(templateBuildingData));

      // Must run first, because it creates the panels and the combo that the following lines fill.
      InitializeComponent();

      myTemplateTextEditor = new TemplateTextEditor((WindowFrame) null, environment, TextControlHostedIn.Dialog)
      {
        Dock = DockStyle.Fill,
        Template = myTemplateBuildingData.TemplateBuilderResult.Template
      };
      myTextPanel.Controls.Add(myTemplateTextEditor);

      myFieldSelectionControl = new FieldSelectionControl(templateBuildingData, environment) {Dock = DockStyle.Fill};
      myVariablesPanel.Controls.Add(myFieldSelectionControl);

      // Fills the preview before the handler is attached, so the editor shows the initial
      // selection even if no change event ever fires.
      BuildTemplateText();
      myFieldSelectionControl.SelectedFieldsChanged += MyFieldSelectionControl_OnSelectedFieldsChanged;

      Icon = Shell.Instance.GetComponent<IWindowBranding>().WindowIcon.Value;
      myContextCombo.Items.Add(NoContext);
      var contextCandidates = templateBuildingData.TemplateBuilderResult.ContextCandidates;
      foreach (ITemplateContext context in contextCandidates)
        myContextCombo.Items.Add(context);

      // Example: two candidates give the items Everywhere, c1 and c2, and index 1 preselects c1.
      // With no candidates only Everywhere remains, and the combo is disabled so it cannot change.
      if (contextCandidates.Count > 0)
      {
        myContextCombo.SelectedIndex = 1;
      }
      else
      {
        myContextCombo.SelectedIndex = 0;
        myContextCombo.Enabled = false;
      }
    }


    private void MyFieldSelectionControl_OnSelectedFieldsChanged(object sender, EventArgs e)
    {
      BuildTemplateText();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();

      base.Dispose(disposing);
    }

    private void BuildTemplateText()
    {
      myTemplateTextEditor.Text = EvaluateTemplateText();
    }

    /// <summary>
    /// Always starts from Template.Text, which is overwritten only on OK, so deselecting a field
    /// removes its changes from the preview. Changes are collected in the order of Fields and
    /// applied in a single call.
    /// </summary>
    private string EvaluateTemplateText()
    {
      var list = new List<TextChangeBase>();
      foreach (var field in myTemplateBuildingData.TemplateBuilderResult.Fields)
        if (myTemplateBuildingData.IsSelected(field))
          list.AddRange(field.Changes);

      return TextChangeBase.Apply(myTemplateBuildingData.TemplateBuilderResult.Template.Text, list);
    }

    /// <summary>
    /// The button's DialogResult is OK, so the form closes after this handler. The template is
    /// changed in place, and callers see the edit through the same TemplateBuildingData they passed
    /// in.
    /// </summary>
    private void OKButtonClick(object sender, EventArgs e)
    {
      var template = myTemplateBuildingData.TemplateBuilderResult.Template;
      template.Text = EvaluateTemplateText();
      if (Equals(myContextCombo.SelectedItem, NoContext))
        template.Context = null;
      else
        template.Context = (ITemplateContext) myContextCombo.SelectedItem;
    }

    private void InitializeComponent()
    {
      myLabel1 = new Label();
      myTextPanel = new Panel();
      myLabel2 = new Label();
      myLabel3 = new Label();
      myVariablesPanel = new Panel();
      myCancelButton = new Button();
      myOKButton = new Button();
      myLabel4 = new Label();
      myContextCombo = new ComboBox();
      SuspendLayout();
      myLabel1.Location = new Point(12, 9);
      myLabel1.Name = "label1";
      myLabel1.Size = new Size(432, 32);
      myLabel1.TabIndex = 0;
      myLabel1.Text = "MelbeTra has automatically inserted fields to the template text. Choose which fields you want to leave and which not.";
      myTextPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      myTextPanel.Location = new Point(15, 60);
      myTextPanel.Name = "myTextPanel";
      myTextPanel.Size = new Size(441, 160);
      myTextPanel.TabIndex = 1;
      myLabel2.Location = new Point(12, 41);
      myLabel2.Name = "label2";
      myLabel2.Size = new Size(100, 16);
      myLabel2.TabIndex = 0;
      myLabel2.Text = "Template &text:";
      myLabel3.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      myLabel3.Location = new Point(12, 223);
      myLabel3.Name = "label3";
      myLabel3.Size = new Size(112, 16);
      myLabel3.TabIndex = 2;
      myLabel3.Text = "Template &variables:";
      myVariablesPanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      myVariablesPanel.Location = new Point(15, 242);
      myVariablesPanel.Name = "myVariablesPanel";
      myVariablesPanel.Size = new Size(441, 154);
      myVariablesPanel.TabIndex = 3;
      myCancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      myCancelButton.DialogResult = DialogResult.Cancel;
      myCancelButton.Location = new Point(381, 429);
      myCancelButton.Name = "myCancelButton";
      myCancelButton.Size = new Size(75, 23);
      myCancelButton.TabIndex = 5;
      myCancelButton.Text = "Cancel";
      myOKButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      myOKButton.DialogResult = DialogResult.OK;
      myOKButton.Location = new Point(278, 429);
      myOKButton.Name = "myOKButton";
      myOKButton.Size = new Size(97, 23);
      myOKButton.TabIndex = 4;
      myOKButton.Text = "&Create and Edit";
      myOKButton.Click += OKButtonClick;
      myLabel4.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      myLabel4.AutoSize = true;
      myLabel4.Location = new Point(15, 405);
      myLabel4.Name = "label4";
      myLabel4.Size = new Size(46, 13);
      myLabel4.TabIndex = 6;
      myLabel4.Text = "Context:";
      myContextCombo.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      myContextCombo.DisplayMember = "Description";
      myContextCombo.DropDownStyle = ComboBoxStyle.DropDownList;
      myContextCombo.FormattingEnabled = true;
      myContextCombo.Location = new Point(67, 402);
      myContextCombo.Name = "myContextCombo";
      myContextCombo.Size = new Size(389, 21);
      myContextCombo.TabIndex = 7;
      AcceptButton = myOKButton;
      AutoScaleDimensions = new SizeF(96f, 96f);
      AutoScaleMode = AutoScaleMode.Dpi;
      CancelButton = myCancelButton;
      ClientSize = new Size(468, 464);
      Controls.Add(myContextCombo);
      Controls.Add(myLabel4);
      Controls.Add(myOKButton);
      Controls.Add(myCancelButton);
      Controls.Add(myVariablesPanel);
      Controls.Add(myLabel3);
      Controls.Add(myLabel2);
      Controls.Add(myTextPanel);
      Controls.Add(myLabel1);
      MaximizeBox = false;
      MinimizeBox = false;
      Name = "FieldsSelectionDialog";
      ShowInTaskbar = false;
      SizeGripStyle = SizeGripStyle.Hide;
      StartPosition = FormStartPosition.CenterParent;
      Text = "Select Fields and Context for New Template";
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
