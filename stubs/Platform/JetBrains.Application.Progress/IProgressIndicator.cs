// Stand-in for the platform's progress indicator of a long operation: its work's name, its units of work, and those done,
// the item being worked on, whether the user cancelled it; stopping or disposing it ends the work.
namespace JetBrains.Application.Progress
{
  public interface IProgressIndicator : System.IDisposable
  {
    string TaskName { get; set; }

    /// <summary>Starts the work of so many units.</summary>
    void Start(int totalWorkUnits);

    /// <summary>Marks so many units as done.</summary>
    void Advance(double workUnits = 1);

    /// <summary>The item that the work is at.</summary>
    string CurrentItemText { get; set; }

    bool IsCanceled { get; }

    /// <summary>Ends the work.</summary>
    void Stop();
  }
}
