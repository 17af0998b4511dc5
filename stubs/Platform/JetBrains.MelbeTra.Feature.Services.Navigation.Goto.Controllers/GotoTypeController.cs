// Stand-in for the navigation engine's go-to search of types (an engine, not rebuilt).
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Controls.GotoByName;
using JetBrains.Application.UI.Controls.JetPopupMenu.Detail;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Navigation.Goto.ProvidersAPI;
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.Goto.Controllers
{
  public class GotoTypeController : GotoSearchController, ICompletionGotoController
  {
    private GotoTypeController(Lifetime lifetime, ISolution solution, LibrariesFlag librariesFlag, IShellLocks locks)
      : base(lifetime, solution, librariesFlag, new GotoByNameModel(lifetime), locks)
    {
    }

    /// <summary>A search of types whose items a derived controller describes and runs; the name of the items' kind and the
    /// provider's switch are the engine's (the stand-in's search finds nothing).</summary>
    protected GotoTypeController(Lifetime lifetime, ISolution solution, LibrariesFlag librariesFlag, string itemsKindName, IShellLocks locks,
      bool providerSwitch) : this(lifetime, solution, librariesFlag, locks)
    {
    }

    public static GotoTypeController CreateGotoTypeController(Lifetime lifetime, ISolution solution, LibrariesFlag librariesFlag,
      IShellLocks locks, IMainWindowPopupWindowContext windowContext) =>
      new GotoTypeController(lifetime, solution, librariesFlag, locks);

    public bool LibrariesFlagAutoSwitch { get; set; } = true;

    /// <summary>The item of the popup that an occurrence found is shown as.</summary>
    protected virtual JetPopupMenuItem Describe(IOccurrence occurrence, MatchingInfo matchingInfo) =>
      new JetPopupMenuItem(occurrence, OccurrencePresentationManager.Instance.DescribeOccurrenceWithMatchingChars(occurrence, GetPresentationOptions(), matchingInfo));

    protected OccurrencePresentationOptions GetPresentationOptions() => new OccurrencePresentationOptions();
  }
}
