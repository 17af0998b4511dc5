/*
 * Hosts the WPF control for expression placeholders, taking the placeholder as DataContext before
 * the XAML loads so its bindings resolve against it.
 */
using System.Windows.Controls;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.JavaScript.StructuralSearch.Placeholders;

namespace JetBrains.PsiFeatures.Web.UIInteractive.StructuralSearch.PlaceHolders.JavaScript.UI
{
  /// <summary>
  /// Interaction logic for JavaScriptExpressionPlaceholderEditor.xaml
  /// </summary>
  public partial class JavaScriptExpressionPlaceholderEditor : UserControl
  {
    public JavaScriptExpressionPlaceholderEditor(Lifetime lifetime, ISolution solution, JavaScriptExpressionPlaceholder placeholder)
    {
      DataContext = placeholder;
      InitializeComponent();
    }
  }
}
