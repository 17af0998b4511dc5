// Stand-in for the platform's progress indicator of a task, the model that a progress window shows: the task's name,
// its units of work and those done, the item being worked on; the task is cancelled when the lifetime ends first.
using JetBrains.Lifetimes;

namespace JetBrains.Application.Progress
{
  public class ProgressIndicator : IProgressIndicator, IProgressIndicatorModel
  {
    private readonly Lifetime myLifetime;
    private bool myStopped;

    public ProgressIndicator(Lifetime lifetime)
    {
      myLifetime = lifetime;
    }

    public string TaskName { get; set; }

    public int TotalWorkUnits { get; private set; }

    public double DoneWorkUnits { get; private set; }

    public void Start(int totalWorkUnits)
    {
      TotalWorkUnits = totalWorkUnits;
      DoneWorkUnits = 0;
      myStopped = false;
    }

    public void Advance(double workUnits = 1) => DoneWorkUnits += workUnits;

    public string CurrentItemText { get; set; }

    public bool IsCanceled => !myStopped && !myLifetime.IsAlive;

    public void Stop() => myStopped = true;

    public void Dispose() => Stop();
  }
}
