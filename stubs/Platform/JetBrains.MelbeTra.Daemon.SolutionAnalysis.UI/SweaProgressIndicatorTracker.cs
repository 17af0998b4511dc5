// Stand-in for the product's tracker of the errors view's progress: its content shows as updating while the browser is
// busy or its tree is being made.
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.MelbeTra.Daemon.SolutionAnalysis.UI
{
  public class SweaProgressIndicatorTracker
  {
    private readonly IProperty<bool> myIsBusy;
    private readonly IProperty<bool> myIsUpdatingContent;
    private int myUpdates;

    public SweaProgressIndicatorTracker(Lifetime lifetime, IProperty<bool> isBusy, IProperty<bool> isUpdatingContent, IShellLocks locks)
    {
      myIsBusy = isBusy;
      myIsUpdatingContent = isUpdatingContent;
      isBusy.Change.Advise(lifetime, _ => Refresh());
      Refresh();
    }

    /// <summary>The tree is being made from now until EndUpdate.</summary>
    public void BeginUpdate()
    {
      lock (this)
        myUpdates++;
      Refresh();
    }

    public void EndUpdate()
    {
      lock (this)
        myUpdates--;
      Refresh();
    }

    private void Refresh()
    {
      bool updating;
      lock (this)
        updating = myUpdates > 0;
      myIsUpdatingContent.Value = myIsBusy.Value || updating;
    }
  }
}
