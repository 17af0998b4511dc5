// Stand-in for the platform's range of contexts that settings are read and written in; the stand-in has the application-wide one.
namespace JetBrains.Application.Settings
{
  public sealed class ContextRange
  {
    private ContextRange()
    {
    }

    public static ContextRange ApplicationWide { get; } = new ContextRange();
  }
}
