/*
 * Declares a settings key under the environment settings root with one integer Delay entry,
 * default 0, and an expression that addresses that entry.
 */
using System;
using System.Linq.Expressions;
using JetBrains.Application.Settings;

namespace JetBrains.Platform.VisualStudio.Protocol.Common
{
  public static class AlterSettingsAccessor
  {
    /// <summary>
    /// AlterSettings passes this expression to GetValueProperty2 to select the Delay field.
    /// </summary>
    public static Expression<Func<AlterSettingsKey, int>> Delay = s => s.Delay;
  }

  [SettingsKey(typeof(WellKnownRootKeys.EnvironmentSettings), "Async Typing settings")]
  public sealed class AlterSettingsKey
  {
    [SettingsEntry(0, "Optional delay of typing for testing purposes")]
    public int Delay;
  }
}
