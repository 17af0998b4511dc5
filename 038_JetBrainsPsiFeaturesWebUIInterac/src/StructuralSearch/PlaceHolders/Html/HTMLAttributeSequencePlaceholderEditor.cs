/*
 * Registers the HTML structural-search editor for attribute-sequence placeholders. The host reads
 * Name and GetImage to list it, then calls EditPlaceholder, which makes sure the caller holds an
 * attribute-sequence placeholder and gives that same object to the WPF panel that edits it.
 */
namespace JetBrains.PsiFeatures.Web.UIInteractive.StructuralSearch.PlaceHolders.Html
{
  using JetBrains.Application.Parts;
  using JetBrains.Application.UI.Components;
  using JetBrains.Lifetimes;
  using JetBrains.PsiFeatures.UIInteractive.Features.StructuralSearch.Placeholders;
  using JetBrains.MelbeTra.Feature.Services.Html.StructuralSearch.Placeholders;
  using JetBrains.MelbeTra.Feature.Services.StructuralSearch;
  using JetBrains.MelbeTra.Psi.Html;
  using JetBrains.MelbeTra.Psi.Resources;
  using JetBrains.UI.Icons;
  using System.Windows;
  using System.Windows.Controls;
  using System;
  using JetBrains.ProjectModel;
  using JetBrains.PsiFeatures.Web.UIInteractive.StructuralSearch.PlaceHolders.Html.UI;

  /// <summary>
  /// Created on demand; the attribute ties it to HTML and to its placeholder type.
  /// </summary>
  [PlaceholderEditor(typeof(HtmlLanguage), Instantiation.DemandAnyThreadUnsafe)]
  public class HtmlAttributeSequencePlaceholderEditor : PlaceholderEditorBase<HtmlAttributeSequencePlaceholder>
  {
    public HtmlAttributeSequencePlaceholderEditor(IUIApplication environment)
      : base(environment)
    {
    }

    public override string Name => "Attribute(s)";

    public override IconId GetImage()
    {
      return PsiHtmlThemedIcons.HtmlTagAttribute.Id;
    }

    public override UIElement EditPlaceholder(Lifetime lifetime, ISolution solution, ref IPlaceholder placeholder)
    {
      // A null or differently typed placeholder is replaced by a new empty one, and nothing from
      // the old object is passed to it.
      var attributeSequencePlaceholder = placeholder as HtmlAttributeSequencePlaceholder ??
                                         new HtmlAttributeSequencePlaceholder();
      // Writing back through ref lets the caller keep the replacement, so the object it stores is
      // the one the panel edits.
      placeholder = attributeSequencePlaceholder;
      return new UI.HtmlAttributeSequencePlaceholderEditor(lifetime, solution, attributeSequencePlaceholder);
    }
  }
}
