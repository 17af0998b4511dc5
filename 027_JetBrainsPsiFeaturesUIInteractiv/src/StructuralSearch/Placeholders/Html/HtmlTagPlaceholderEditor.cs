/*
 * Supplies the structural-search editor for HTML tag placeholders, registered for the HTML
 * language by the attribute. It gives a fixed display name and icon. When asked to edit, it makes
 * sure the caller's placeholder is an HtmlTagPlaceholder, then hands it to a UI control tied to
 * the given lifetime.
 */
using System.Windows;
using JetBrains.Application.UI.Components;
using JetBrains.DataFlow;
using JetBrains.PsiFeatures.UIInteractive.Features.StructuralSearch.Placeholders.Html.UI;
using JetBrains.MelbeTra.Feature.Services.Html.StructuralSearch.Placeholders;
using JetBrains.MelbeTra.Feature.Services.StructuralSearch;
using JetBrains.MelbeTra.Psi.Html;
using JetBrains.MelbeTra.Psi.Resources;
using JetBrains.ProjectModel;
using JetBrains.UI.Icons;

namespace JetBrains.PsiFeatures.UIInteractive.Features.StructuralSearch.Placeholders.Html
{
  [PlaceholderEditor(typeof (HtmlLanguage))]
  public class HtmlTagPlaceholderEditor : PlaceholderEditorBase<HtmlTagPlaceholder>
  {
    public HtmlTagPlaceholderEditor(IUIApplication environment)
      : base(environment)
    {
    }

    public override string Name
    {
      get { return "Tag name"; }
    }

    public override IconId GetImage()
    {
      return PsiHtmlThemedIcons.HtmlTag.Id;
    }

    public override UIElement EditPlaceholder(Lifetime lifetime, ISolution solution, ref IPlaceholder placeholder)
    {
      var htmlTagPlaceholder = placeholder as HtmlTagPlaceholder;
      // A placeholder of any other kind is replaced by a new tag placeholder that keeps only its
      // name.
      if (htmlTagPlaceholder == null)
        htmlTagPlaceholder = new HtmlTagPlaceholder(placeholder.Name, null);
      // Writing back through ref makes the caller hold the same instance the control edits.
      placeholder = htmlTagPlaceholder;
      // This is the same-named control in the UI namespace, not this class, so the qualifier is
      // required.
      return new UI.HtmlTagPlaceholderEditor(lifetime, solution, htmlTagPlaceholder);
    }
  }
}
