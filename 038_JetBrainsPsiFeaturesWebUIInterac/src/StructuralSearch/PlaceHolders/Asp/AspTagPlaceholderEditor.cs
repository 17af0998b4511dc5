/*
 * Supplies the structural-search editor for tag placeholders in ASP, reusing the HTML tag
 * placeholder editor as its base. EditPlaceholder makes sure the placeholder is an
 * AspTagPlaceholder, hands that object back through the ref parameter, and builds the UI control
 * around it with the injected ASP language.
 */
using JetBrains.Application.Parts;
using JetBrains.Application.UI.Components;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.UIInteractive.Features.StructuralSearch.Placeholders;
using JetBrains.PsiFeatures.Web.UIInteractive.StructuralSearch.PlaceHolders.Html;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Asp.StructuralSearch;
using JetBrains.MelbeTra.Feature.Services.StructuralSearch;
using JetBrains.MelbeTra.Psi.Asp;

namespace JetBrains.PsiFeatures.Web.UIInteractive.StructuralSearch.PlaceHolders.Asp
{
  [PlaceholderEditor(typeof (AspLanguage), Instantiation.DemandAnyThreadSafe)]
  public class AspTagPlaceholderEditor : HtmlTagPlaceholderEditor 
  {
    private readonly AspLanguage myAspLanguage;

    public AspTagPlaceholderEditor(IUIApplication environment, AspLanguage aspLanguage) : base(environment)
    {
      myAspLanguage = aspLanguage;
    }

    public override System.Windows.UIElement EditPlaceholder(Lifetime lifetime, ISolution solution, ref IPlaceholder placeholder)
    {
      // Any other kind of placeholder is replaced by a new AspTagPlaceholder that keeps only its
      // name, with both other values null and the flag true.
      var aspTagPlaceholder = placeholder as AspTagPlaceholder ?? new AspTagPlaceholder(placeholder.Name, null, null, true);
      // The caller's reference is swapped for the object the control edits, so the caller sees the
      // user's edits.
      placeholder = aspTagPlaceholder;
      return new UI.AspTagPlaceholderEditor(lifetime, solution, aspTagPlaceholder, myAspLanguage);
    }

    public override System.Type PlaceholderType
    {
      get { return typeof (AspTagPlaceholder); }
    }
  }
}
