/*
 * Provides the structural-search editor for JavaScript name placeholders, which is shown under the
 * label "Name" with the identifier icon. When editing starts, it makes sure the caller's
 * placeholder is a JavaScriptNamePlaceholder and returns the WPF control bound to that instance.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Parts;
using JetBrains.Application.UI.Components;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.UI.Icons;
using System.Windows;
using JetBrains.PsiFeatures.UIInteractive.Features.StructuralSearch.Placeholders;
using JetBrains.PsiFeatures.Web.UIInteractive.StructuralSearch.PlaceHolders.JavaScript.UI;
using JetBrains.MelbeTra.Feature.Services.JavaScript.StructuralSearch.Placeholders;
using JetBrains.MelbeTra.Feature.Services.StructuralSearch;
using JetBrains.MelbeTra.Feature.Services.Web.StructuralSearch;
using JetBrains.MelbeTra.Features.StructuralSearch.Resources;
using JetBrains.MelbeTra.Psi.JavaScript.LanguageImpl;

namespace JetBrains.PsiFeatures.Web.UIInteractive.StructuralSearch.PlaceHolders.JavaScript
{
  [PlaceholderEditor(typeof (JavaScriptLanguage), Instantiation.DemandAnyThreadSafe)]
  public class JavaScriptNamePlaceholderEditor : PlaceholderEditorBase<JavaScriptNamePlaceholder>
  {
    public JavaScriptNamePlaceholderEditor(IUIApplication environment)
      : base(environment)
    {
    }

    public override string Name
    {
      get { return "Name"; }
    }

    public override IconId GetImage()
    {
      return StructuralSearchThemedIcons.Identifier.Id;
    }

    public override UIElement EditPlaceholder(Lifetime lifetime, ISolution solution, ref IPlaceholder placeholder)
    {
      JavaScriptNamePlaceholder jsPlaceholder;
      // Another placeholder kind is replaced by a new name placeholder that keeps only the old
      // name, and the ref write makes the caller hold the replacement.
      placeholder = jsPlaceholder = (placeholder as JavaScriptNamePlaceholder) ?? new JavaScriptNamePlaceholder(placeholder.Name);
      // Qualified with UI because the unqualified name would resolve to this enclosing class, not
      // the control.
      return new UI.JavaScriptNamePlaceholderEditor(lifetime, solution, jsPlaceholder);
    }
  }
}
