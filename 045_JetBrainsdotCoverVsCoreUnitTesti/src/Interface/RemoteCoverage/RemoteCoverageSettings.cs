/*
 * Settings key for remote coverage, with an enabled flag (default false), a server host (default
 * empty), a port (default 0) and an int-indexed list of deployment items.
 */
using System.Reflection;
using JetBrains.Application.Settings;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.Interface.RemoteCoverage
{
  [SettingsKey(typeof(Missing), "Remote Coverage settings")]
  public class RemoteCoverageSettings
  {
    [SettingsEntry(false, "Remote Coverage is enabled")]
    public readonly bool Enabled;

    [SettingsEntry("", "Remote Coverage Server's IP address or hostname")]
    public readonly string IpAddressOrHostName;

    /// <summary>
    /// With the default port of 0 the address helper yields an empty server address.
    /// </summary>
    [SettingsEntry(0, "Remote Coverage Server's port")]
    public readonly int Port;

    [SettingsIndexedEntry("Deployment items")]
    public IIndexedEntry<int, RemoteCoverageServerDeploymentItem> DeploymentItems;
  }
}
