// Stand-in for the incremental builder's internal action that dumps why projects were built: the current reasons.
using JetBrains.Application.DataContext;
using JetBrains.Application.Diagnostics;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;

namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Services.Internal
{
  [Action("Dump Solution Builder build story reasons")]
  public class DumpSolutionBuilderBuildStoryReasonsAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) =>
      context.TryGetComponent<IProjectChangingReasonStorage>() != null;

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var storage = context.TryGetComponent<IProjectChangingReasonStorage>();
      if (storage == null)
        return;
      Dumper.DumpToNotepad(writer =>
      {
        foreach (var info in storage.GetCurrentReasons().ProjectsInfo)
          writer.WriteLine($"{info.ProjectInfo.Project.Name}: {info.ChangingType}. {info.ProjectInfo.Comment}");
      }, ".txt");
    }
  }
}
