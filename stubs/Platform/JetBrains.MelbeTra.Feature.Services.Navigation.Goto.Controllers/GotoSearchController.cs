// Stand-in for the navigation engine's controller of a go-to search (an engine, not rebuilt): the solution and where it
// looks, and the showing of its items in the find results, enabled for a popup's lifetime.
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ProvidersAPI;
using JetBrains.MelbeTra.Features.Navigation.Features.FindResultsBrowser;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.Goto.Controllers
{
  public class GotoSearchController : GotoByNameController
  {
    public GotoSearchController(Lifetime lifetime, ISolution solution, LibrariesFlag librariesFlag, GotoByNameModel model, IShellLocks locks)
      : base(lifetime, model, locks)
    {
      Solution = solution;
      LibrariesFlag = librariesFlag;
    }

    public ISolution Solution { get; }

    public LibrariesFlag LibrariesFlag { get; }

    /// <summary>The factory that shows the items in the find results; null until enabled.</summary>
    public GotoToFindResultFactory FindResultFactory { get; private set; }

    /// <summary>Whether the find results get the items in the background.</summary>
    public bool ShowInBackground { get; private set; }

    public void EnableShow(LifetimeDefinition lifetimeDefinition, GotoToFindResultFactory factory, bool inBackground)
    {
      FindResultFactory = factory;
      ShowInBackground = inBackground;
      lifetimeDefinition.Lifetime.OnTermination(() => FindResultFactory = null);
    }
  }
}
