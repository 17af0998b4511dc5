/*
 * Presents three radio buttons for how a safe delete treats an overridable member's hierarchy, and
 * writes the selected choice into the model's ReplaceType property. The constructor binds the
 * model to a local protocol stub over the given lifetime, builds the controls, puts the base name
 * into the inheritors label and enables that option only when the model allows it. All three
 * buttons share one CheckedChanged handler.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Application.UI.Automation;
using JetBrains.MelbeTra.Feature.Services.Refactorings;
using JetBrains.MelbeTra.Refactorings.SafeDeleteTheSecond;
using JetBrains.Rider.Model.Refactorings;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows.WinFormsControls
{
  [View(ViewKind.InView)]
  public class SafeDeletePageOverridableMember : UserControl, IView<SafeDeletePageOverridableMemberViewModel>
  {
    private readonly SafeDeleteOverridableMemberModel myModel;
    private IContainer components;

    private RadioButton myRemoveAllRadio;
    private RadioButton myRemoveAllInheritors;
    private RadioButton myRemoveSingle;

    /// <summary>
    /// Automation entry point: passes the view model's model, executer lifetime and environment to
    /// the main constructor.
    /// </summary>
    public SafeDeletePageOverridableMember(SafeDeletePageOverridableMemberViewModel automation) :
      this(automation.Model, automation.WorkflowWorkflowExecuterLifetime, automation.WorkflowEnvironment)
    {
    }

    public SafeDeletePageOverridableMember(SafeDeleteOverridableMemberModel model, JetBrains.Lifetimes.Lifetime lifetime, JetBrains.Application.UI.Components.IUIApplication application)
    {
      myModel = model;
      var protocol = new JetBrains.Platform.RdFramework.LocalProtocolStub(application.ShellLocks);
      // Identification and binding come before this control reads or writes any model value.
      model.Identify(protocol.Identities, JetBrains.Platform.RdFramework.RdId.TestValue);
      model.Bind(lifetime, protocol, "SafeDeletePageOverridableMember.LocalProtocolStub");
      InitializeComponent();

      // The designer text holds a {0} placeholder; for example, a base name Foo gives "Remove Foo
      // and all &INHERITORS.".
      myRemoveAllInheritors.Text = string.Format(myRemoveAllInheritors.Text, myModel.BaseName);
      myRemoveAllInheritors.Enabled = myModel.EnableInheritor;

      myRemoveAllInheritors.CheckedChanged += OnCheckedChanged;
      myRemoveAllRadio.CheckedChanged += OnCheckedChanged;
      myRemoveSingle.CheckedChanged += OnCheckedChanged;
    }

    /// <summary>
    /// Fires for the button losing the check as well as the one gaining it; whichever button is
    /// checked now decides the value, and if none is checked the model keeps its previous value.
    /// </summary>
    private void OnCheckedChanged(object sender, EventArgs eventArgs)
    {
      if (myRemoveAllInheritors.Checked)
      {
        myModel.ReplaceType.Value = SafeDeleteOverridableMemberEnum.Inheritors;
      }
      else if (myRemoveAllRadio.Checked)
      {
        myModel.ReplaceType.Value = SafeDeleteOverridableMemberEnum.All;
      }
      else if (myRemoveSingle.Checked)
      {
        myModel.ReplaceType.Value = SafeDeleteOverridableMemberEnum.Single;
      }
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
      this.myRemoveAllRadio = new System.Windows.Forms.RadioButton();
      this.myRemoveAllInheritors = new System.Windows.Forms.RadioButton();
      this.myRemoveSingle = new System.Windows.Forms.RadioButton();
      this.SuspendLayout();
      // 
      // myRemoveAllRadio
      // 
      this.myRemoveAllRadio.AutoSize = true;
      this.myRemoveAllRadio.Location = new System.Drawing.Point(21, 13);
      this.myRemoveAllRadio.Name = "myRemoveAllRadio";
      this.myRemoveAllRadio.Size = new System.Drawing.Size(157, 17);
      this.myRemoveAllRadio.TabIndex = 0;
      this.myRemoveAllRadio.TabStop = true;
      this.myRemoveAllRadio.Text = "Remove &WHOLE hierarchy.";
      this.myRemoveAllRadio.UseVisualStyleBackColor = true;
      // 
      // myRemoveAllInheritors
      // 
      this.myRemoveAllInheritors.AutoSize = true;
      this.myRemoveAllInheritors.Location = new System.Drawing.Point(21, 38);
      this.myRemoveAllInheritors.Name = "myRemoveAllInheritors";
      this.myRemoveAllInheritors.Size = new System.Drawing.Size(189, 17);
      this.myRemoveAllInheritors.TabIndex = 1;
      this.myRemoveAllInheritors.TabStop = true;
      this.myRemoveAllInheritors.Text = "Remove {0} and all &INHERITORS.";
      this.myRemoveAllInheritors.UseVisualStyleBackColor = true;
      // 
      // myRemoveSingle
      // 
      this.myRemoveSingle.AutoSize = true;
      this.myRemoveSingle.Location = new System.Drawing.Point(21, 64);
      this.myRemoveSingle.Name = "myRemoveSingle";
      this.myRemoveSingle.Size = new System.Drawing.Size(226, 17);
      this.myRemoveSingle.TabIndex = 2;
      this.myRemoveSingle.TabStop = true;
      this.myRemoveSingle.Text = "Remove &SINGLE member of the hierarchy.";
      this.myRemoveSingle.UseVisualStyleBackColor = true;
      // 
      // SafeDeletePageOverridableMember
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.myRemoveSingle);
      this.Controls.Add(this.myRemoveAllInheritors);
      this.Controls.Add(this.myRemoveAllRadio);
      this.Name = "SafeDeletePageOverridableMember";
      this.Size = new System.Drawing.Size(339, 95);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}
