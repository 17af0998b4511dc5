/*
 * Presenter for an internal function info explorer. It holds bindable function and assembly
 * selections by index and the selected function's info text. It also offers name and token filters
 * with a filter command and message, and an assembly list with a reorder command and its current
 * order text. Most members carry UsedImplicitly, which marks them as reached through bindings or
 * reflection rather than direct code references.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.UI.Commands;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Workspace.Contract.InternalToolkit.FunctionInfoExplorer;

namespace JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Presenters.Interface.FunctionInfoExplorer
{
  public interface IFunctionInfoExplorerPresenter : IFeaturePresenter
  {
    [UsedImplicitly]
    int SelectedFunctionIndex { get; set; }

    [UsedImplicitly]
    int SelectedAssemblyIndex { get; set; }

    [UsedImplicitly]
    string SelectedFunctionInfo { get; set; }

    [UsedImplicitly]
    IList<FunctionInfo> Functions { get; }

    [UsedImplicitly]
    string NameFilter { get; set; }

    [UsedImplicitly]
    string TokenFilter { get; set; }

    [UsedImplicitly]
    string FilterMessage { get; }

    [UsedImplicitly]
    DelegateCommand FilterCommand { get; }

    [UsedImplicitly]
    DelegateCommand ReorderAssembliesCommand { get; }

    [UsedImplicitly]
    IList<AssemblyData> Assemblies { get; }

    [UsedImplicitly]
    string AssemblyOrder { get; }

    string CurrentSnapshotPath { get; }

    void ViewRequested();
  }
}
