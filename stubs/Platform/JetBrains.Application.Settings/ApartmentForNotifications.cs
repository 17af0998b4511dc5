// Stand-in for the platform's apartment that the changes of settings are told in.

namespace JetBrains.Application.Settings
{
  /// <summary>The stand-in tells of each change on the thread that made it, whatever the apartment.</summary>
  public sealed class ApartmentForNotifications
  {
    private ApartmentForNotifications()
    {
    }

    /// <summary>Any thread of the multi-threaded apartment.</summary>
    public static ApartmentForNotifications Mta() => new ApartmentForNotifications();

    /// <summary>The primary (main) thread of the threading service.</summary>
    public static ApartmentForNotifications Primary(JetBrains.Application.Threading.IThreading threading) => new ApartmentForNotifications();
  }
}
