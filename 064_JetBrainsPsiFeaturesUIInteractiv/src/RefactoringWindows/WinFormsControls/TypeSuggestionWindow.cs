/*
 * Hosts a TypeSuggestionsList for an UnresolvedTypeFactory, docking the list into a panel and
 * fixing the window's minimum and starting size. The list's Changed event and the constructor's
 * last step both call RunValidator.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls;
using JetBrains.MelbeTra.Refactorings.ChangeSignature.Impl;
using JetBrains.MelbeTra.Resources.Shell;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows.WinFormsControls
{
  [View(ViewKind.InView)]
  internal class TypeSuggestionWindow : SafeUserControl, IView<UnresolvedTypeFactory>
  {
    private readonly Container components;
    private readonly TypeSuggestionsList myTypeSuggestionsList;
    private Panel mySuggestionsPanel;

    public TypeSuggestionWindow(UnresolvedTypeFactory unresolvedTypeFactory)
      : base(Shell.Instance.GetComponent<IUIApplication>())
    {
      InitializeComponent();

      // The list needs the Environment set by the base constructor and is added to the panel that
      // InitializeComponent created, so this order is required.
      myTypeSuggestionsList = new TypeSuggestionsList(unresolvedTypeFactory, Environment);
      myTypeSuggestionsList.Dock = DockStyle.Fill;
      mySuggestionsPanel.Controls.Add(myTypeSuggestionsList);

      myTypeSuggestionsList.Changed += RunValidator;

      // Applied after InitializeComponent, so this size overrides the designer's 336 by 280.
      MinimumSize = Size = new Size(672, 484);
      RunValidator();
    }

    private void RunValidator()
    {

    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }
    private void InitializeComponent()
    {
      this.mySuggestionsPanel = new System.Windows.Forms.Panel();
      this.SuspendLayout();
      // 
      // mySuggestionsPanel
      // 
      this.mySuggestionsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.mySuggestionsPanel.Location = new System.Drawing.Point(0, 0);
      this.mySuggestionsPanel.Name = "mySuggestionsPanel";
      this.mySuggestionsPanel.Size = new System.Drawing.Size(336, 280);
      this.mySuggestionsPanel.TabIndex = 0;
      // 
      // TypeSuggestionWindow
      // 
      this.Controls.Add(this.mySuggestionsPanel);
      this.Name = "TypeSuggestionWindow";
      this.Size = new System.Drawing.Size(336, 280);
      this.ResumeLayout(false);

    }
  }
}
