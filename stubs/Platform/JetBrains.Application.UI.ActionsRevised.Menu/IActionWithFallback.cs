// Stand-in for the platform's action that may hand the command back to the host's own command.
using JetBrains.Application.DataContext;

namespace JetBrains.Application.UI.ActionsRevised.Menu
{
  public interface IActionWithFallback
  {
    /// <summary>True to let the host's own command run instead.</summary>
    bool ShouldFallBack(IDataContext context);
  }
}
