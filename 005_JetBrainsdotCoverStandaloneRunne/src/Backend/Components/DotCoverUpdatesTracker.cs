/*
 * Registers a shell component that tracks product updates entirely through the base tracker. The
 * constructor forwards each injected service unchanged, and the only override picks which
 * product's details the base class works with.
 */
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Communication;
using JetBrains.Application.Environment.Components;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Common.UI.Shell.Updates;
using JetBrains.Lifetimes;
using JetBrains.UI.Updates;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Components
{
  [ShellComponent]
  public class DotCoverUpdatesTracker : StandaloneUpdatesTrackerBase
  {
    public DotCoverUpdatesTracker(Lifetime lifetime, [NotNull] IThreading threading,
                                  [NotNull] UpdatesLocalInfoManager updatesLocalInfoManager,
                                  [NotNull] ProductSettingsLocation productSettingsLocation,
                                  [NotNull] ISettingsStore settingsStore,
                                  [NotNull] WebProxySettingsReader webProxySettingsReader,
                                  [NotNull] IApplicationHost product)
      : base(lifetime, threading, updatesLocalInfoManager, productSettingsLocation, settingsStore, webProxySettingsReader, product)
    {
    }

    /// <summary>
    /// Fixed to the standalone entry of ProductDetails; this value is the only thing that sets this
    /// tracker apart from the base implementation.
    /// </summary>
    protected override Common.Util.Updates.ProductDetails ProductDetails => Common.Util.Updates.ProductDetails.DotCoverStandalone;
  }
}
