// Stand-in for the language engine's requirement that the file of the context's editor has its PSI before an action
// runs (an engine, not rebuilt): the stand-ins' PSI is there once the documents are committed.
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.MelbeTra.Daemon;

namespace JetBrains.MelbeTra.Feature.Services.Actions
{
  public static class CurrentPsiFileRequirement
  {
    public static IActionRequirement FromDataContext(IDataContext context) =>
      CommitAllDocumentsRequirement.TryGetInstance(context) ?? EmptyRequirement.Instance;
  }
}
