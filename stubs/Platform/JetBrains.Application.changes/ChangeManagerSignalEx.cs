// Stand-in for the platform's signal of the change manager's changes under the name Changed.
using JetBrains.DataFlow;

namespace JetBrains.Application.changes
{
  public static class ChangeManagerSignalEx
  {
    extension(ChangeManager changeManager)
    {
      /// <summary>Each change that a provider reports, as Changed2 fires it.</summary>
      public ISignal<ChangeEventArgs> Changed => changeManager.Changed2;
    }
  }
}
