/*
 * Placeholder editor for ASP structural search, registered for the ASP language and built on the
 * HTML tag placeholder editor. EditPlaceholder returns a WPF editor bound to an AspTagPlaceholder,
 * and PlaceholderType reports that type.
 */
using System;
using System.Windows;
using JetBrains.Application.UI.Components;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Asp.StructuralSearch;
using JetBrains.MelbeTra.Feature.Services.StructuralSearch;
using JetBrains.MelbeTra.Psi.Asp;
using JetBrains.MelbeTra.Psi.Html;
using JetBrains.PsiFeatures.UIInteractive.Features.StructuralSearch.Placeholders.Html;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.PsiFeatures.UIInteractive.Features.StructuralSearch.Placeholders.Asp
{
  [PlaceholderEditor(typeof(AspLanguage))]
  public class AspTagPlaceholderEditor : HtmlTagPlaceholderEditor
  {
    private readonly AspLanguage myAspLanguage;

    public AspTagPlaceholderEditor(IUIApplication environment, AspLanguage aspLanguage)
      : base(environment)
    {
      myAspLanguage = aspLanguage;
    }

    public override UIElement EditPlaceholder(Lifetime lifetime, ISolution solution, ref IPlaceholder placeholder)
    {
      var aspTagPlaceholder = placeholder as AspTagPlaceholder;
      // Any other placeholder kind is replaced through the ref parameter by a new
      // AspTagPlaceholder that keeps only its name, so the caller gets back the placeholder the
      // editor will change.
      if (aspTagPlaceholder == null)
        placeholder = aspTagPlaceholder = new AspTagPlaceholder(placeholder.Name, null, null);
      return new UI.AspTagPlaceholderEditor(lifetime, solution, aspTagPlaceholder, myAspLanguage);
    }

    public override Type PlaceholderType
    {
      get { return typeof (AspTagPlaceholder); }
    }
  }
}
