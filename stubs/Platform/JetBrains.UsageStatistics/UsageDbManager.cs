// Stand-in for the IDE's usage statistics database (a host service, not rebuilt): OpenDb would open the database in the
// product's settings folder; here none is opened, and the attempt is only noted.
using JetBrains.Application.Environment.Components;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.UsageStatistics
{
  public class UsageDbManager
  {
    protected bool myTriedToOpen;

    public UsageDbManager(Lifetime lifetime, ProductSettingsLocation productSettingsLocation, IThreading taskHost, ILogger logger)
    {
    }

    protected virtual void OpenDb() => myTriedToOpen = true;
  }
}
