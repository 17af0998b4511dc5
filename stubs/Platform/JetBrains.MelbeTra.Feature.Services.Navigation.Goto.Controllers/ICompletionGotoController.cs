// Stand-in for the navigation engine's controller of the completion of a chooser (an engine, not rebuilt): the go-to
// model whose items the chooser's completion offers, and whether the search turns to the libraries by itself.
using JetBrains.Application.UI.Controls.GotoByName;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.Goto.Controllers
{
  public interface ICompletionGotoController
  {
    GotoByNameModel Model { get; }

    /// <summary>Whether the search looks in the libraries too when the solution gives nothing.</summary>
    bool LibrariesFlagAutoSwitch { get; set; }
  }
}
