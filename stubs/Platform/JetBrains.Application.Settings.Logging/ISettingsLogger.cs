// Stand-in for the platform's logging of the settings engine: the logger that it reports to.
namespace JetBrains.Application.Settings.Logging
{
  public interface ISettingsLogger
  {
    IExceptionThrowingLogger Logger { get; }
  }
}
