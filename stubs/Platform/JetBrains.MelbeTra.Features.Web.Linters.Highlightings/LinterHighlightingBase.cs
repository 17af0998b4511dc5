// Stand-in for the web linters' highlighting of a problem that a linter found (an engine, not rebuilt): the problem,
// its severity and the title of its bulb action.
using JetBrains.MelbeTra.Feature.Services.Daemon;

namespace JetBrains.MelbeTra.Features.Web.Linters.Highlightings
{
  public class LinterHighlightingBase
  {
    public LinterHighlightingBase(string problem, Severity severity, string bulbActionTitle)
    {
      Problem = problem;
      Severity = severity;
      BulbActionTitle = bulbActionTitle;
    }

    /// <summary>The linter's id of the rule that found the problem.</summary>
    public string Problem { get; }

    public Severity Severity { get; }

    public string BulbActionTitle { get; }
  }
}
