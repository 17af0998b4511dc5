// Stand-in for the language engine's navigation to the IL viewer (an engine, not rebuilt): offered where the context has a
// solution and a text control, it shows the viewer for the code under the caret.
using System.Collections.Generic;
using JetBrains.Application.DataContext;
using JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation;
using JetBrains.MelbeTra.Psi.IL.Resources;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.TextControl.DataContext;

namespace JetBrains.MelbeTra.ExternalSources.ILViewer
{
  public class NavigateToIlViewerContextNavigationProvider : INavigateFromHereProvider
  {
    public IEnumerable<ContextNavigation> CreateWorkflow(IDataContext dataContext)
    {
      var solution = dataContext.GetData(ProjectModelDataConstants.SOLUTION);
      var textControl = dataContext.GetData(TextControlDataConstants.TEXT_CONTROL);
      if (solution == null || textControl == null)
        yield break;
      yield return new ContextNavigation("IL Code", PsiILThemedIcons.Il.Id, NavigationActionGroup.Other,
        () => solution.GetComponent<IlViewerModel>().ShowIlForCodeUnderCaret(textControl));
    }
  }
}
