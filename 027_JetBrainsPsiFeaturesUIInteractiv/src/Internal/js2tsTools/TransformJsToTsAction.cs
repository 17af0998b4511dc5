/*
 * Internal menu action that asks for a search scope and then runs the JavaScript-to-TypeScript
 * transformation over it. Update enables the action only when the data context holds a selected
 * expression whose source file includes TypeScript. Execute repeats the selection check and shows
 * a scope selector dialog. On OK it hands the chosen search domain and the solution's
 * TransformerManager to a TransformationRequest. GetRequirement ties the action to the current PSI
 * file from the data context.
 */
using System;
using System.Linq;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Components;
using JetBrains.PsiFeatures.UIInteractive.Core.Navigation.SearchDialogs;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Feature.Services.Actions;
using JetBrains.MelbeTra.Feature.Services.JavaScript.js2tsTools;
using JetBrains.MelbeTra.Feature.Services.Navigation;
using JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation;
using JetBrains.MelbeTra.Features.Internal.resources;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.DataContext;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.MelbeTra.Psi.JavaScript.LanguageImpl.TypeScript;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.UI.StdApplicationUI;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Internal.js2tsTools
{
  [Action("Transform Js to Ts", Id = 6225, Description = "Translates js patterns to ts constructions")]
  [ZoneMarker(typeof(NavigationZone))]
  public class TransformJsToTsAction : IExecutableAction, IInsertFirst<FeaturesInternalToolsMenu>
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var exprNode = context.GetData(PsiDataConstants.SELECTED_EXPRESSION);
      if (exprNode == null)
        return false;

      var psiSourceFile = exprNode.GetSourceFile();
      // Any one of the file's languages being TypeScript is enough; an expression with no source
      // file disables the action.
      if (psiSourceFile != null)
        return psiSourceFile.GetLanguages().Any(language => language.Is<TypeScriptLanguage>());

      return false;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var exprNode = context.GetData(PsiDataConstants.SELECTED_EXPRESSION);
      // The selected expression is only a guard here; the transformation scope comes from the
      // dialog, not from the expression.
      if (exprNode == null)
        return;

      var uiSimple = context.GetComponent<IUIApplication>();
      // Transform is called inside the using block, so the dialog is disposed only after the
      // transformation has run.
      using (var scopeSelectorDialog = new ScopeSelectorDialog(new DefaultSearchDomainContext(context), uiSimple))
      {
        // Any result other than OK ends the action before anything is transformed.
        if (scopeSelectorDialog.ShowDialog(uiSimple.MainWindow.TryGetActiveWindow()) != System.Windows.Forms.DialogResult.OK)
          return;

        var searchDomain = scopeSelectorDialog.SelectedSearchDomain;

        var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
        // With no solution in the context, the chosen scope is dropped and nothing runs.
        if (solution == null)
          return;
        var transformerManager = solution.GetComponent<TransformerManager>();

        new TransformationRequest(solution, searchDomain, transformerManager).Transform();
      }
    }

    public IActionRequirement GetRequirement(IDataContext dataContext)
    {
      return CurrentPsiFileRequirement.FromDataContext(dataContext);
    }
  }
}
