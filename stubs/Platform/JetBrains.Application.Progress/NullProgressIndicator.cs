// Stand-in for the platform's progress indicator that shows nothing.
namespace JetBrains.Application.Progress
{
  public sealed class NullProgressIndicator : IProgressIndicator
  {
    private NullProgressIndicator()
    {
    }

    public static IProgressIndicator Create() => new NullProgressIndicator();

    /// <summary>One indicator for all who show nothing.</summary>
    public static readonly IProgressIndicator Instance = new NullProgressIndicator();

    public string TaskName { get; set; }

    public void Start(int totalWorkUnits)
    {
    }

    public void Advance(double workUnits = 1)
    {
    }

    public string CurrentItemText { get; set; }

    /// <summary>Nothing shows it, so no one cancels it.</summary>
    public bool IsCanceled => false;

    public void Stop()
    {
    }

    public void Dispose()
    {
    }
  }
}
