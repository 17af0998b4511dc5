// Stand-in for the product's actions that run the inspection of code (the inspection engine is not rebuilt): available
// in a solution; running one asks the engine, which reports its results in the inspection window.
using System;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis.RunInspection
{
  public abstract class RunInspectionAction : IExecutableAction
  {
    /// <summary>Raised with the action's kind and the solution each time an inspection run is asked for.</summary>
    public static event Action<Type, ISolution> RunRequested;

    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) =>
      context.GetData(ProjectModelDataConstants.SOLUTION) != null;

    public void Execute(IDataContext context, DelegateExecute nextExecute) =>
      RunRequested?.Invoke(GetType(), context.GetData(ProjectModelDataConstants.SOLUTION));
  }
}
