using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using JetBrains.DataFlow;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Naming.Impl;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.UIInteractive.Core.CompletionPicker
{
  /// <summary>
  /// The edit of a name (WinForms) that completes the names suggested for it; its text is a live property kept in step
  /// with what is typed. It is a completion picker edit, as which the pages that show it read it.
  /// </summary>
  public class NameCompletionEdit : CompletionPickerEdit
  {
    private readonly TextBox myTextBox = new TextBox {Dock = DockStyle.Fill, AutoCompleteMode = AutoCompleteMode.SuggestAppend, AutoCompleteSource = AutoCompleteSource.CustomSource};

    public NameCompletionEdit(ISolution solution, IPsiSourceFile sourceFile, CompletionPickerEditComponents components)
      : base(components, solution)
    {
      Controls.Add(myTextBox);
      myTextBox.TextChanged += (sender, args) => Text.Value = myTextBox.Text;
      Text.Change.Advise(JetBrains.Lifetimes.Lifetime.Eternal, text =>
      {
        if (myTextBox.Text != text)
          myTextBox.Text = text;
      });
    }

    /// <summary>Selects the whole name, to be typed over.</summary>
    public void SelectAll() => myTextBox.SelectAll();

    /// <summary>The name shown, and the names that completion offers.</summary>
    public void SetProperties(string name, IList<string> roots, NamingPolicy namingPolicy, PsiLanguageType language)
    {
      myTextBox.AutoCompleteCustomSource.Clear();
      myTextBox.AutoCompleteCustomSource.AddRange(roots.ToArray());
      Text.Value = name;
    }
  }
}
