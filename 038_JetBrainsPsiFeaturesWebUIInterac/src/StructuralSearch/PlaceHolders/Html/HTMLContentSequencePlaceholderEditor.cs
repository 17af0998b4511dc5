/*
 * Registers the HTML structural-search editor for content-sequence placeholders. After the host
 * shows it by Name and icon, EditPlaceholder ensures the caller's placeholder is a
 * content-sequence one, creating a new one when it is not, and returns the WPF control built for
 * that instance.
 */
namespace JetBrains.PsiFeatures.Web.UIInteractive.StructuralSearch.PlaceHolders.Html
{
  using JetBrains.Application.Parts;
  using JetBrains.Application.UI.Components;
  using JetBrains.Application.Resources;
  using JetBrains.Lifetimes;
  using JetBrains.PsiFeatures.UIInteractive.Features.StructuralSearch.Placeholders;
  using JetBrains.MelbeTra.Feature.Services.Html.StructuralSearch.Placeholders;
  using JetBrains.MelbeTra.Feature.Services.StructuralSearch;
  using JetBrains.MelbeTra.Psi.Html;
  using JetBrains.UI.Icons;
  using System.Windows;
  using System.Windows.Controls;
  using JetBrains.ProjectModel;
  using JetBrains.PsiFeatures.Web.UIInteractive.StructuralSearch.PlaceHolders.Html.UI;

  [PlaceholderEditor(typeof(HtmlLanguage), Instantiation.DemandAnyThreadUnsafe)]
  public class HtmlContentSequencePlaceholderEditor : PlaceholderEditorBase<HtmlContentSequencePlaceholder>
  {
    public HtmlContentSequencePlaceholderEditor(IUIApplication environment)
      : base(environment)
    {
    }

    public override string Name { get { return "Content"; } }

    public override IconId GetImage()
    {
      // Uses the general IDE HTML-document icon rather than one from the HTML PSI icon set used by
      // the other HTML editors.
      return IdeThemedIcons.HtmlDocument.Id;
    }

    public override UIElement EditPlaceholder(Lifetime lifetime, ISolution solution, ref IPlaceholder placeholder)
    {
      // When the type does not match or the value is null, a new empty content-sequence
      // placeholder takes its place.
      var contentSequencePlaceholder = placeholder as HtmlContentSequencePlaceholder ??
                                       new HtmlContentSequencePlaceholder();
      // Updating the ref keeps the caller and the returned control sharing one placeholder object.
      placeholder = contentSequencePlaceholder;
      return new UI.HtmlContentSequencePlaceholderEditor(lifetime, solution, contentSequencePlaceholder);
    }
  }
}
