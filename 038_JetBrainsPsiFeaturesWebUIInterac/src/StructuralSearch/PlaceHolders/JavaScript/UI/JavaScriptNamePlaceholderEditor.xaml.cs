/*
 * Code-behind for the JavaScript name-placeholder panel. It binds the XAML to the placeholder and
 * adds regular-expression validation to the Regex text box.
 */
namespace JetBrains.PsiFeatures.Web.UIInteractive.StructuralSearch.PlaceHolders.JavaScript.UI
{
  using System.Windows.Controls;
  using System.Windows.Data;
  using JetBrains.Lifetimes;
  using JetBrains.PsiFeatures.UIInteractive.Features.StructuralSearch;
  using JetBrains.MelbeTra.Feature.Services.JavaScript.StructuralSearch.Placeholders;
  using JetBrains.ProjectModel;

  public partial class JavaScriptNamePlaceholderEditor
  {
    public JavaScriptNamePlaceholderEditor(Lifetime lifetime, ISolution solution,
      JavaScriptNamePlaceholder placeholder)
    {
      this.DataContext = placeholder;
      InitializeComponent();
      // Read after InitializeComponent, since the Regex box and its Text binding exist only then.
      var bindingExpression = BindingOperations.GetBinding(Regex, TextBox.TextProperty);
      // The rule receives the case-sensitivity checkbox so it can consult that option while
      // validating.
      bindingExpression.ValidationRules.Add(new RegExpValidationRule(CaseSensitiveCheckBox));
    }
  }
}
