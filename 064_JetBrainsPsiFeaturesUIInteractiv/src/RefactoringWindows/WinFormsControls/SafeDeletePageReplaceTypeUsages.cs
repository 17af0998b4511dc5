/*
 * Lets the user choose how usages of a type removed by safe delete are handled: report a conflict,
 * replace with a base type, or replace with a derived type. The model is bound to a local protocol
 * stub under a lifetime derived from both this control and the workflow's executer lifetime. Each
 * replacement option is labelled with its type name and enabled only when that name is non-empty.
 * A shared handler maps the checked button to a SafeDeleteReplaceTypeUsagesEnum value.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using JetBrains.Annotations;
using JetBrains.Application.UI.Automation;
using JetBrains.DataFlow;
using JetBrains.MelbeTra.Feature.Services.Refactorings;
using JetBrains.MelbeTra.Refactorings.SafeDeleteTheSecond;
using JetBrains.Rider.Model.Refactorings;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows.WinFormsControls
{
  [View(ViewKind.InView)]
  public class SafeDeletePageReplaceTypeUsages : UserControl, IView<SafeDeletePageReplaceTypeUsagesViewModel>
  {
    private readonly SafeDeleteReplaceTypeUsagesModel myModel;
    private IContainer components;
    private RadioButton myRadioConflict;
    private RadioButton myRadionBaseType;
    private RadioButton myRadioInheritor;

    public SafeDeletePageReplaceTypeUsages(SafeDeletePageReplaceTypeUsagesViewModel automation) :
      this(automation.Model, automation.DataWorkflow)
    {
    }

    public SafeDeletePageReplaceTypeUsages([NotNull] SafeDeleteReplaceTypeUsagesModel model, IRefactoringWorkflow workflow)
    {
      myModel = model;
      // The lifetime derived here from this control and the workflow's executer lifetime is the
      // one the model binding below uses.
      var lifetime = DataFlowEx.DefineWinFormsLifetime(this, workflow.WorkflowExecuterLifetime);
      var protocol = new JetBrains.Platform.RdFramework.LocalProtocolStub(workflow.Environment.ShellLocks);
      model.Identify(protocol.Identities, JetBrains.Platform.RdFramework.RdId.TestValue);
      model.Bind(lifetime, protocol, "SafeDeletePageReplaceTypeUsages");
      InitializeComponent();

      myRadioConflict.Enabled = true;
      myRadionBaseType.Text = string.Format(myRadionBaseType.Text, model.BaseName);
      // Example: BaseName Foo gives "Replace with base type Foo"; an empty BaseName leaves this
      // option disabled.
      myRadionBaseType.Enabled = model.BaseName != "";
      myRadioInheritor.Text = string.Format(myRadioInheritor.Text, model.InheritorName);
      myRadioInheritor.Enabled = model.InheritorName != "";

      myRadioInheritor.CheckedChanged += RadioOnCheckedChanged;
      myRadioConflict.CheckedChanged += RadioOnCheckedChanged;
      myRadionBaseType.CheckedChanged += RadioOnCheckedChanged;
    }

    private void RadioOnCheckedChanged(object sender, EventArgs eventArgs)
    {
      // Report conflict has no branch of its own: when it is checked, neither test below matches
      // and the model receives None.
      var which = SafeDeleteReplaceTypeUsagesEnum.None;
      if (myRadioInheritor.Checked)
      {
        which = SafeDeleteReplaceTypeUsagesEnum.Inheritor;
      }

      // Tested after the inheritor button, so Base would win if both were checked.
      if (myRadionBaseType.Checked)
      {
        which = SafeDeleteReplaceTypeUsagesEnum.Base;
      }
      myModel.ReplaceType.Value = which;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.myRadioConflict = new System.Windows.Forms.RadioButton();
      this.myRadionBaseType = new System.Windows.Forms.RadioButton();
      this.myRadioInheritor = new System.Windows.Forms.RadioButton();
      this.SuspendLayout();
      // 
      // myRadioConflict
      // 
      this.myRadioConflict.AutoSize = true;
      this.myRadioConflict.Location = new System.Drawing.Point(14, 9);
      this.myRadioConflict.Name = "myRadioConflict";
      this.myRadioConflict.Size = new System.Drawing.Size(94, 17);
      this.myRadioConflict.TabIndex = 0;
      this.myRadioConflict.TabStop = true;
      this.myRadioConflict.Text = "Report conflict";
      this.myRadioConflict.UseVisualStyleBackColor = true;
      // 
      // myRadionBaseType
      // 
      this.myRadionBaseType.AutoSize = true;
      this.myRadionBaseType.Location = new System.Drawing.Point(14, 34);
      this.myRadionBaseType.Name = "myRadionBaseType";
      this.myRadionBaseType.Size = new System.Drawing.Size(153, 17);
      this.myRadionBaseType.TabIndex = 1;
      this.myRadionBaseType.TabStop = true;
      this.myRadionBaseType.Text = "Replace with base type {0}";
      this.myRadionBaseType.UseVisualStyleBackColor = true;
      // 
      // myRadioInheritor
      // 
      this.myRadioInheritor.AutoSize = true;
      this.myRadioInheritor.Location = new System.Drawing.Point(14, 59);
      this.myRadioInheritor.Name = "myRadioInheritor";
      this.myRadioInheritor.Size = new System.Drawing.Size(165, 17);
      this.myRadioInheritor.TabIndex = 2;
      this.myRadioInheritor.TabStop = true;
      this.myRadioInheritor.Text = "Replace with derived type {0}";
      this.myRadioInheritor.UseVisualStyleBackColor = true;
      // 
      // SafeDeletePageReplaceTypeUsages
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.myRadioInheritor);
      this.Controls.Add(this.myRadionBaseType);
      this.Controls.Add(this.myRadioConflict);
      this.Name = "SafeDeletePageReplaceTypeUsages";
      this.Size = new System.Drawing.Size(639, 88);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}
