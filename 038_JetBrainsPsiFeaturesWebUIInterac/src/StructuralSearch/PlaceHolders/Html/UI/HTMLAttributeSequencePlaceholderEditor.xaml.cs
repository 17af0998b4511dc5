/*
 * Code-behind for the attribute-sequence panel, binding its XAML to the given placeholder.
 */
namespace JetBrains.PsiFeatures.Web.UIInteractive.StructuralSearch.PlaceHolders.Html.UI
{
  using JetBrains.Lifetimes;
  using JetBrains.MelbeTra.Feature.Services.Html.StructuralSearch.Placeholders;
  using JetBrains.ProjectModel;

  public partial class HtmlAttributeSequencePlaceholderEditor
  {
    public HtmlAttributeSequencePlaceholderEditor(Lifetime lifetime, ISolution solution,
      HtmlAttributeSequencePlaceholder placeholder)
    {
      // Set before InitializeComponent so XAML bindings find their source when created.
      this.DataContext = placeholder;

      InitializeComponent();
    }
  }
}
