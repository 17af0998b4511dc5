/*
 * Adds an internal tools menu action that runs a JavaScript-to-TypeScript transformation over a
 * chosen search scope. Update enables the action when an expression is selected in a source file
 * with a TypeScript language. Execute gets a search domain from the advanced searching host. It
 * then builds a TransformationRequest from the solution and its TransformerManager and runs it.
 * The namespace's components require the JavaScript and C# language zones.
 */
using System.Linq;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.PsiFeatures.Web.UIInteractive.Resources;
using JetBrains.MelbeTra.Feature.Services.Actions;
using JetBrains.MelbeTra.Feature.Services.JavaScript.js2tsTools;
using JetBrains.MelbeTra.Feature.Services.Navigation;
using JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation;
using JetBrains.MelbeTra.Features.Internal.resources;
using JetBrains.MelbeTra.Features.Navigation.Features.FindUsagesAdvanced;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi.DataContext;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.MelbeTra.Psi.JavaScript;
using JetBrains.MelbeTra.Psi.JavaScript.LanguageImpl.TypeScript;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.PsiFeatures.Web.UIInteractive.Internal.js2tsTools
{
  [Action(typeof (Strings), "Transform JavaScript to TypeScript",
    Description = "Translates js patterns to ts constructions", Id = 6225)]
  [ZoneMarker(typeof (NavigationZone))]
  public class TransformJsToTsAction : IExecutableAction, IInsertFirst<FeaturesInternalToolsMenu>
  {
    /// <summary>
    /// The action is enabled only when a selected expression exists and its source file lists
    /// TypeScript among its languages; nextUpdate is never called.
    /// </summary>
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var node = context.GetData(PsiDataConstants.SELECTED_EXPRESSION);
      if (node == null)
        return false;
      var sourceFile = node.GetSourceFile();
      return sourceFile != null && sourceFile.GetLanguages().Any(language => language.Is<TypeScriptLanguage>());
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      if (context.GetData(PsiDataConstants.SELECTED_EXPRESSION) == null) return;

      var host = context.GetComponent<IAdvancedSearchingHost>();
      // The scope is selected before the solution check, so this step runs even if no solution is
      // found afterward.
      ISearchDomain searchDomain = host.SelectScope(new DefaultSearchDomainContext(context));

      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return;

      // Execute returns early without transforming when there is no selected expression or no
      // solution.
      var transformerManager = solution.GetComponent<TransformerManager>();
      var transformationRequest = new TransformationRequest(solution, searchDomain, transformerManager);

      transformationRequest.Transform();
    }

    /// <summary>
    /// The action requires a current PSI file, taken from the data context.
    /// </summary>
    public IActionRequirement GetRequirement(IDataContext dataContext)
    {
      return CurrentPsiFileRequirement.FromDataContext(dataContext);
    }
  }

  [ZoneMarker]
  public class ZoneMarker : IRequire<ILanguageJavaScriptZone>, IRequire<ILanguageCSharpZone> { }
}
