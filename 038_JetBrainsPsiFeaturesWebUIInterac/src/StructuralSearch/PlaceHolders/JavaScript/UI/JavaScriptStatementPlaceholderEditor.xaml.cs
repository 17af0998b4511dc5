/*
 * Code-behind for the JavaScript statement-placeholder panel. It binds to the placeholder, then,
 * for as long as the lifetime lasts, commits the binding group whenever the minimal or maximal
 * count boxes or their checkboxes change. The placeholder is therefore updated on each keystroke
 * or click.
 */
namespace JetBrains.PsiFeatures.Web.UIInteractive.StructuralSearch.PlaceHolders.JavaScript.UI
{
  using System;
  using System.Windows;
  using System.Windows.Controls;
  using JetBrains.Lifetimes;
  using JetBrains.MelbeTra.Feature.Services.JavaScript.StructuralSearch.Placeholders;
  using JetBrains.ProjectModel;

  public partial class JavaScriptStatementPlaceholderEditor
  {
    public JavaScriptStatementPlaceholderEditor(Lifetime lifetime, ISolution solution, JavaScriptStatementPlaceholder placeholder)
    {
      DataContext = placeholder;
      InitializeComponent();

      // Handlers attach now and detach when the lifetime ends, so the controls hold no
      // subscriptions beyond it.
      lifetime.AddBracket(() =>
      {
        TextBoxForMaximal.TextChanged += OnCommitBindingGroup;
        TextBoxForMinimal.TextChanged += OnCommitBindingGroup;
        MinimalCheckBox.Click += OnCommitBindingGroup;
        MaximalCheckBox.Click += OnCommitBindingGroup;
      }, () =>
      {
        TextBoxForMaximal.TextChanged -= OnCommitBindingGroup;
        TextBoxForMinimal.TextChanged -= OnCommitBindingGroup;
        MinimalCheckBox.Click -= OnCommitBindingGroup;
        MaximalCheckBox.Click -= OnCommitBindingGroup;
      });
    }
    
    /// <summary>
    /// Shared by all four controls; CommitEdit pushes every pending value in the group into the
    /// placeholder at once.
    /// </summary>
    private void OnCommitBindingGroup(object sender, EventArgs e)
    {
      BindingGroup.CommitEdit();
    }
  }
}
