// Stand-in for the platform's progress indicator that shows nothing.
namespace JetBrains.Application.Progress
{
  public sealed class NullProgressIndicator : IProgressIndicator
  {
    private NullProgressIndicator()
    {
    }

    public static IProgressIndicator Create() => new NullProgressIndicator();
  }
}
