// Stand-in for the navigation engine's keeper of go-to popups' search texts (an engine, not rebuilt): the text a popup
// starts with is the one the context gives.
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.Goto.Controllers
{
  [SolutionComponent]
  public class GotoByNameModelManager
  {
    public GotoByNameDataConstants.SearchTextData GetSearchTextData(IDataContext context, GotoByNameController controller) =>
      context.GetData(GotoByNameDataConstants.CurrentSearchText);
  }
}
