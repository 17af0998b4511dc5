// Stand-in for the incremental builder's internal action that dumps the build's configurations: those of the copy-local
// caches.
using JetBrains.Application.DataContext;
using JetBrains.Application.Diagnostics;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services.CopyLocalHandling;

namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Services.Internal
{
  [Action("Dump Solution Builder build configurations")]
  public class DumpSolutionBuilderBuildConfigurationsAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) =>
      context.TryGetComponent<CopyLocalFilesCaches>() != null;

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var caches = context.TryGetComponent<CopyLocalFilesCaches>();
      if (caches == null)
        return;
      Dumper.DumpToNotepad(writer =>
      {
        foreach (var pair in caches.GetAllValues())
          writer.WriteLine(pair.Key);
      }, ".txt");
    }
  }
}
