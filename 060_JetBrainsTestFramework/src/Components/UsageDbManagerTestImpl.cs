/*
 * Shell component for the usage database that replaces opening the database with only recording
 * that an open was attempted.
 */
using JetBrains.Application;
using JetBrains.Application.Environment.Components;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.UsageStatistics;
using JetBrains.Util;

namespace JetBrains.TestFramework.Components
{
  [ShellComponent]
  public class UsageDbManagerTestImpl : UsageDbManager
  {
    public UsageDbManagerTestImpl(Lifetime lifetime, ProductSettingsLocation productSettingsLocation, IThreading taskHost, ILogger logger) : base(lifetime, productSettingsLocation, taskHost, logger)
    {
    }

    protected override void OpenDb()
    {
      // Marks the attempt as made without calling the base, so no database is opened.
      myTriedToOpen = true;
    }
  }
}
