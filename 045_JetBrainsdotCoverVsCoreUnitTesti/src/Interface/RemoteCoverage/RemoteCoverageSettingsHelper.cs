/*
 * Derives a live server address from the remote coverage settings and reads and writes the
 * deployment-item indexed entry. The address property is recomputed from the current host and port
 * whenever either source property changes, for as long as the given lifetime lasts.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Settings;
using JetBrains.DataFlow;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.Interface.RemoteCoverage
{
  public static class RemoteCoverageSettingsHelper
  {
    public static IProperty<string> GetRemoteCoverageServerAddressProperty(Lifetime lifetime, IContextBoundSettingsStoreLive settingsStoreLive)
    {
      // Both properties are live views of the settings store, bound to the caller's lifetime.
      var ipAddressOrHostNameProperty = settingsStoreLive.GetValueProperty(lifetime, (RemoteCoverageSettings key) => key.IpAddressOrHostName);
      var portProperty = settingsStoreLive.GetValueProperty(lifetime, (RemoteCoverageSettings key) => key.Port);

      return GetRemoteCoverageServerAddressProperty(lifetime, ipAddressOrHostNameProperty, portProperty);
    }

    public static IProperty<string> GetRemoteCoverageServerAddressProperty(Lifetime lifetime, IProperty<string> ipAddressOrHostname, IProperty<int> port)
    {
      // The initial value is computed right away, so the property is valid before any change
      // arrives.
      var addressProperty = new Property<string>(lifetime, nameof(RemoteCoverageSettingsHelper) + ".RemoteServerAddress", GetRemoteCoverageServerAddess(ipAddressOrHostname.Value, port.Value));

      // Each handler reads both current values, so a change to either input alone still yields a
      // complete address.
      ipAddressOrHostname.Change.Advise_NoAcknowledgement(lifetime, () => addressProperty.Value = GetRemoteCoverageServerAddess(ipAddressOrHostname.Value, port.Value));
      port.Change.Advise_NoAcknowledgement(lifetime, () => addressProperty.Value = GetRemoteCoverageServerAddess(ipAddressOrHostname.Value, port.Value));

      return addressProperty;
    }

    public static IDictionary<int, RemoteCoverageServerDeploymentItem> GetDeploymentItems(IContextBoundSettingsStore settingsStore)
    {
      var intKeyedEntry = settingsStore.Schema.GetIndexedEntry((RemoteCoverageSettings s) => s.DeploymentItems);
      var items = settingsStore.EnumIndexedValues(intKeyedEntry);

      // The indexed enumeration is untyped, so keys are cast to int and values to the item type.
      return items.ToDictionary(keyValuePair => (int) keyValuePair.Key, keyValuePair => (RemoteCoverageServerDeploymentItem) keyValuePair.Value);
    }

    public static void UpdateDeploymentItems(IContextBoundSettingsStore settingsStore, Dictionary<int, RemoteCoverageServerDeploymentItem> deploymentItems)
    {
      // Writes the given dictionary into the DeploymentItems indexed entry, keyed by the same ints
      // that GetDeploymentItems returns.
      settingsStore.UpdateIndexedEntry((RemoteCoverageSettings s) => s.DeploymentItems, deploymentItems);
    }

    private static string GetRemoteCoverageServerAddess(string ipAddressOrHostname, int port)
    {
      if (!string.IsNullOrEmpty(ipAddressOrHostname) && port > 0)
        return $"net.tcp://{ipAddressOrHostname}:{port}";

      return string.Empty;
    }
  }
}
