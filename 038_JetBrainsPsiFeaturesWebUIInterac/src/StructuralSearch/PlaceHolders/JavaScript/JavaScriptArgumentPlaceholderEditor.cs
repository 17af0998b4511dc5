/*
 * Provides the structural-search editor for JavaScript argument placeholders and states the zone
 * requirement for this namespace. EditPlaceholder turns the incoming placeholder into a
 * JavaScriptArgumentPlaceholder if needed. It then returns the WPF control that commits text and
 * check box edits straight into it.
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
using JetBrains.MelbeTra.Psi.JavaScript;
using JetBrains.MelbeTra.Psi.JavaScript.LanguageImpl;

namespace JetBrains.PsiFeatures.Web.UIInteractive.StructuralSearch.PlaceHolders.JavaScript
{
  /// <summary>
  /// Parts in this namespace depend on the JavaScript language zone, so they load only when that
  /// zone is active.
  /// </summary>
  [ZoneMarker]
  public class ZoneMarker : IRequire<ILanguageJavaScriptZone>
  {
  }

  [PlaceholderEditor(typeof (JavaScriptLanguage), Instantiation.DemandAnyThreadSafe)]
  public class JavaScriptArgumentPlaceholderEditor : PlaceholderEditorBase<JavaScriptArgumentPlaceholder>
  {
    public JavaScriptArgumentPlaceholderEditor(IUIApplication environment)
      : base(environment)
    {
    }

    public override string Name
    {
      get { return "Argument"; }
    }

    public override IconId GetImage()
    {
      return StructuralSearchThemedIcons.Argument.Id;
    }

    public override UIElement EditPlaceholder(Lifetime lifetime, ISolution solution, ref IPlaceholder placeholder)
    {
      JavaScriptArgumentPlaceholder jsPlaceholder;
      // A placeholder of another kind is swapped for a new argument placeholder that carries over
      // only its name, and the caller sees the swap through ref.
      placeholder = jsPlaceholder = (placeholder as JavaScriptArgumentPlaceholder) ?? new JavaScriptArgumentPlaceholder(placeholder.Name);
      // The UI prefix is required because, unqualified, the name would bind to this enclosing
      // class instead of the WPF control.
      return new UI.JavaScriptArgumentPlaceholderEditor(lifetime, solution, jsPlaceholder);
    }
  }
}
