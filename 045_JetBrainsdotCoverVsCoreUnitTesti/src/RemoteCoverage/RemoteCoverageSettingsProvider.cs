/*
 * Exposes the application-wide remote coverage settings as live properties. Changes to the enabled
 * flag and to the server address feed one combined signal, which the access manager listens to so
 * it can reconnect. The deployment items are read from the store on each access instead of being
 * cached.
 */
namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage
{
  using System;
  using System.Collections.Generic;
  using JetBrains.Annotations;
  using JetBrains.Application;
  using JetBrains.Application.Settings;
  using JetBrains.DataFlow;
  using JetBrains.dotCover.Vs.Core.UnitTesting.Model.Interface.RemoteCoverage;

  [ShellComponent]
  internal class RemoteCoverageSettingsProvider : IRemoteCoverageSettingsProvider
  {
    [NotNull] private readonly IContextBoundSettingsStoreLive myContextBoundSettingsStore;
    [NotNull] private readonly IProperty<bool> myRemoteCoverageEnabled;
    [NotNull] private readonly IProperty<string> myRemoteServerAddress;
    [NotNull] private readonly ISimpleSignal myRemoteServerAccessSettingsChanged;

    public RemoteCoverageSettingsProvider([NotNull] Lifetime lifetime, [NotNull] ISettingsStore settingsStore)
    {
      if (lifetime == null)
        throw new ArgumentNullException(nameof(lifetime));
      if (settingsStore == null)
        throw new ArgumentNullException(nameof(settingsStore));

      // A live binding, so the properties below follow settings edits for as long as the lifetime
      // lasts.
      myContextBoundSettingsStore = settingsStore.BindToContextLive(lifetime, ContextRange.ApplicationWide);

      myRemoteCoverageEnabled = myContextBoundSettingsStore.GetValueProperty(lifetime, (RemoteCoverageSettings key) => key.Enabled);
      myRemoteServerAddress = RemoteCoverageSettingsHelper.GetRemoteCoverageServerAddressProperty(lifetime, myContextBoundSettingsStore);

      var remoteCoverageEnabledChanged = new SimpleSignal(lifetime, $"{nameof(RemoteCoverageSettingsProvider)}.EnabledChanged");
      // Each property's change is turned into its own simple signal, so both can feed the same
      // combined signal below.
      myRemoteCoverageEnabled.Change.Advise_NoAcknowledgement(lifetime, remoteCoverageEnabledChanged.Fire);

      var remoteServerAddressChanged = new SimpleSignal(lifetime, $"{nameof(RemoteCoverageSettingsProvider)}.ServerAddressChanged");
      myRemoteServerAddress.Change.Advise_NoAcknowledgement(lifetime, remoteServerAddressChanged.Fire);

      myRemoteServerAccessSettingsChanged = new SimpleSignal(lifetime, $"{nameof(RemoteCoverageSettingsProvider)}.{nameof(RemoteServerAccessSettingsChanged)}");
      // Both signals flow into one, so listeners react the same way whichever of the two settings
      // changed, and delivery is deferred instead of running inside the property change.
      remoteCoverageEnabledChanged.FlowDeferredInto(lifetime, myRemoteServerAccessSettingsChanged);
      remoteServerAddressChanged.FlowDeferredInto(lifetime, myRemoteServerAccessSettingsChanged);
    }

    public bool RemoteCoverageEnabled => myRemoteCoverageEnabled.Value;

    public string RemoteServerAddress => myRemoteServerAddress.Value;

    public ISimpleSignal RemoteServerAccessSettingsChanged => myRemoteServerAccessSettingsChanged;

    /// <summary>
    /// Read freshly from the settings store on each access; the helper returns a keyed collection,
    /// and only its values are exposed.
    /// </summary>
    public IEnumerable<RemoteCoverageServerDeploymentItem> DeploymentItems => RemoteCoverageSettingsHelper.GetDeploymentItems(myContextBoundSettingsStore).Values;
  }
}
