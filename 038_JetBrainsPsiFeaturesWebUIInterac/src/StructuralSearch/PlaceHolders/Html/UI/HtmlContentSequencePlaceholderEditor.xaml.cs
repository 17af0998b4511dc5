/*
 * Code-behind for the HTML content sequence placeholder editor. The placeholder becomes the
 * DataContext before InitializeComponent, so the markup's bindings act directly on that
 * placeholder.
 */
using System.Windows.Controls;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Html.StructuralSearch.Placeholders;

namespace JetBrains.PsiFeatures.Web.UIInteractive.StructuralSearch.PlaceHolders.Html.UI
{
  public partial class HtmlContentSequencePlaceholderEditor : UserControl
  {
    public HtmlContentSequencePlaceholderEditor(Lifetime lifetime, ISolution solution, HtmlContentSequencePlaceholder placeholder)
    {
      DataContext = placeholder;
      InitializeComponent();
    }
  }
}
