// Stand-in for the platform's dispatch of the settings store's changes to their followers: it can be told to stop
// dispatching to other threads (as a shell shuts down).
namespace JetBrains.Application.Settings.Implementation
{
  public interface ISettingsChangeDispatch
  {
    void SuppressThreadDispatch();
  }
}
