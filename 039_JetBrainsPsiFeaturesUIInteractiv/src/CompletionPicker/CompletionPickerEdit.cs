using System;
using System.Windows.Forms;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.UI.CompletionPicker;

namespace JetBrains.PsiFeatures.UIInteractive.Core.CompletionPicker
{
  /// <summary>
  /// The WinForms edit of a name picked with completion, written from its callers (038's ASP.NET tag placeholder
  /// editor, 064's move pages): its text, the completion settings that offer the names, and the change of its text told
  /// as the control's text change.
  /// </summary>
  public class CompletionPickerEdit : UserControl
  {
    private readonly LifetimeDefinition myLifetime = new LifetimeDefinition();

    public CompletionPickerEdit(CompletionPickerEditComponents components, ISolution solution)
    {
      Components = components;
      Solution = solution;
      Text = new Property<string>(myLifetime.Lifetime, "CompletionPickerEdit.Text", "");
      Settings = new Property<CompletionPickerSettings>(myLifetime.Lifetime, "CompletionPickerEdit.Settings");
      Text.Change.Advise(myLifetime.Lifetime, _ => OnTextChanged(EventArgs.Empty));
    }

    public CompletionPickerEditComponents Components { get; }

    public ISolution Solution { get; }

    public new IProperty<string> Text { get; }

    public IProperty<CompletionPickerSettings> Settings { get; }

    /// <summary>Whether Tab is typed into the edit (completing the name) rather than moving the focus on.</summary>
    public bool AcceptsTab { get; set; }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        myLifetime.Terminate();
      base.Dispose(disposing);
    }
  }
}
