// Stand-in for the platform's mark of a migrator of settings (an ISettingsMigrator made by the shell's container).
using System;

namespace JetBrains.Application.Settings.Upgrade
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class MigrateSettingsAttribute : Attribute
  {
  }
}
