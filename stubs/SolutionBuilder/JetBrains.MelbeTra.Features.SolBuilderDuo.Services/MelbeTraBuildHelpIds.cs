// Stand-in for the incremental builder's help topics.
namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Services
{
  public static class MelbeTraBuildHelpIds
  {
    public const string SolutionBuildConfigHelpId = "Solution_Builder";
  }
}
