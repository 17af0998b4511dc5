// Stand-in for the platform's choice of the thread that may make a component.
namespace JetBrains.Application
{
  public enum Creation
  {
    AnyThread
  }
}
