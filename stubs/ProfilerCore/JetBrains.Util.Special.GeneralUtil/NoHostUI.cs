// Stand-in for the profiler's host UI that asks the user nothing, for runs without a UI.
using JetBrains.Profiler;

namespace JetBrains.Util.Special.GeneralUtil
{
  public sealed class NoHostUI : IHostUI
  {
    public static readonly NoHostUI Instance = new NoHostUI();

    private NoHostUI()
    {
    }
  }
}
