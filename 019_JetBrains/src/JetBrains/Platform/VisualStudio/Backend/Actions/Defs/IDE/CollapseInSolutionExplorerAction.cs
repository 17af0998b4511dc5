/*
 * Collapses the project model elements selected in the data context in the Solution Explorer.
 * Update enables the action only when the context carries an element collection that yields at
 * least one collapse request. Execute turns the same collection into requests and passes them to
 * the solution explorer interop in one call.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Platform.VisualStudio.Backend.Resources;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.Search;
using JetBrains.Annotations;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE;

[ZoneMarker]
[Action(typeof(Strings), nameof(Strings.CollapseAllActionText), Id = 640)]
public class CollapseInSolutionExplorerAction : IExecutableAction
  , IRequire<IProjectModelZone>
{
  /// <summary>
  /// Every element becomes one request built from its search descriptor with the flag set to false,
  /// and none is filtered out, so the sequence is empty only when the input is; Select is deferred,
  /// so it runs when the caller enumerates it.
  /// </summary>
  [NotNull]
  private static IEnumerable<CollapseRequest> GetFolders([NotNull] IEnumerable<IProjectModelElement> elements)
  {
    return elements.Select(element => new CollapseRequest(element.ToProjectModelElementSearchDescriptor(), false));
  }

  public void Execute(IDataContext context, DelegateExecute nextExecute)
  {
    var elements = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
    if (elements == null)
      return;

    context
      .GetComponent<ISolutionExplorerInterop>()
      .CollapseInSolutionExplorer(GetFolders(elements));
  }

  public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
  {
    var elements = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
    // An empty element collection gives no requests, so Any() disables the action as a missing
    // collection does.
    return elements != null && GetFolders(elements).Any();
  }
}
