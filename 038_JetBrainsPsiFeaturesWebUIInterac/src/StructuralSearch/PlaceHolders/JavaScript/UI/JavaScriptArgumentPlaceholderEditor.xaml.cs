/*
 * Hosts the WPF control for argument placeholders, bound to the placeholder through DataContext.
 * Its lifetime keeps the control's text boxes and check boxes committing the binding group on
 * every change.
 */
using System.Windows.Controls;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.JavaScript.StructuralSearch.Placeholders;

namespace JetBrains.PsiFeatures.Web.UIInteractive.StructuralSearch.PlaceHolders.JavaScript.UI
{
  /// <summary>
  /// Interaction logic for JavaScriptArgumentPlaceholderEditor.xaml
  /// </summary>
  public partial class JavaScriptArgumentPlaceholderEditor : UserControl
  {
    public JavaScriptArgumentPlaceholderEditor(Lifetime lifetime, ISolution solution, JavaScriptArgumentPlaceholder placeholder)
    {
      // Set before InitializeComponent so the XAML bindings resolve against the placeholder as
      // soon as they are created.
      DataContext = placeholder;
      InitializeComponent();
      // AddBracket attaches the handlers now and removes them when the lifetime ends, so the
      // control stops pushing edits after that.
      lifetime.AddBracket(() =>
        {
          TextBoxForMaximal.TextChanged += OnCommitBindingGroup;
          TextBoxForMinimal.TextChanged += OnCommitBindingGroup;
          MinimalCheckBox.Click += OnCommitBindingGroup;
          MaximalCheckBox.Click += OnCommitBindingGroup;
        },
        () =>
        {
          TextBoxForMaximal.TextChanged -= OnCommitBindingGroup;
          TextBoxForMinimal.TextChanged -= OnCommitBindingGroup;
          MinimalCheckBox.Click -= OnCommitBindingGroup;
          MaximalCheckBox.Click -= OnCommitBindingGroup;
        });
    }

    /// <summary>
    /// The EventArgs parameter lets one handler serve both TextChanged and Click. CommitEdit writes
    /// pending binding values to the placeholder right away.
    /// </summary>
    private void OnCommitBindingGroup(object sender, System.EventArgs e)
    {
      BindingGroup.CommitEdit();
    }
  }
}
