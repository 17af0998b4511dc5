// Stand-in for the platform's progress indicator of a long operation; the parts only hand it on.
namespace JetBrains.Application.Progress
{
  public interface IProgressIndicator
  {
  }
}
