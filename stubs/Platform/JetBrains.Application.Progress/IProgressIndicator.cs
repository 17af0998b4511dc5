// Stand-in for the platform's progress indicator of a long operation: its work's name, its units of work, and those done;
// disposing it ends the work.
namespace JetBrains.Application.Progress
{
  public interface IProgressIndicator : System.IDisposable
  {
    string TaskName { get; set; }

    /// <summary>Starts the work of so many units.</summary>
    void Start(int totalWorkUnits);

    /// <summary>Marks so many units as done.</summary>
    void Advance(double workUnits = 1);
  }
}
