// Stand-in for the product's action that optimizes a project's references (run by the host).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.MelbeTra.Features.Inspections.AnalyzeReferences
{
  public class OptimizeReferencesAction : IAction
  {
  }
}
