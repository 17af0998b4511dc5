// Stand-in for the platform's model of a task's progress that a progress window shows.
namespace JetBrains.Application.Progress
{
  public interface IProgressIndicatorModel
  {
  }
}
