// Stand-in for the platform's ids of the help topics.

namespace JetBrains.Application.Help
{
  public class HelpId
  {
    /// <summary>The topic of the options page of the solution builder's heuristics.</summary>
    public const string OptionsSolBuilderHeuristics = "Options_SolBuilder_Heuristics";
  }
}
