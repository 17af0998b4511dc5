/*
 * Shows an error message when a remote coverage server reports an unsupported version, once for
 * each server address. Addresses that were already reported go into a set that lives as long as
 * the component, so later events for the same address are ignored. The message names the server's
 * version and the product version it should be updated to.
 */
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.DataFlow;
using JetBrains.dotCover.Shared.BuildScript;
using JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.RemoteCoverage
{
  [ShellComponent]
  internal class UnsupportedRemoteCoverageServerVersionNotifier
  {
    /// <summary>
    /// Never cleared, so an address is reported at most once while the component lives.
    /// </summary>
    private readonly HashSet<string> myProcessedServerAdresses = new HashSet<string>();

    public UnsupportedRemoteCoverageServerVersionNotifier(Lifetime lifetime, IRemoteCoverageServerAccessManager remoteCoverageServerAccessManager)
    {
      remoteCoverageServerAccessManager.UnsupportedServerVersionDetected.Advise(lifetime, args =>
      {
        // The check and the add happen inside one lock, so two events for the same address cannot
        // both get past the check.
        lock (myProcessedServerAdresses)
        {
          if (myProcessedServerAdresses.Contains(args.ServerAddress))
          {
            return;
          }
          myProcessedServerAdresses.Add(args.ServerAddress);
        }
        // Runs outside the lock, so a blocking message box does not hold back events for other
        // addresses.
        MessageBox.ShowError(
          $"Remote Coverage Server running on {args.ServerAddress} has out-of-date version: {args.Version}. " +
          $"In order to cover Unit Tests remotely please update Remote Coverage Server to the latest version: {DotCoverBuildConstants.ProductVersion}.",
          ""
        );
      });
    }
  }
}
