using JetBrains.DataFlow;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.Interface.RemoteCoverage
{
  /// <summary>
  /// None sits apart from Disconnected, as a status distinct from a lost or failed connection.
  /// </summary>
  public enum RemoteCoverageServerConnectionStatus
  {
    None,
    Disconnected,
    Connecting,
    Connected,

    /// <summary>The name that the status bar's icon gives None: remote coverage is off.</summary>
    NotConfigured = None
  }

  public interface IRemoteCoverageServerConnectionStatusProvider
  {
    IProperty<RemoteCoverageServerConnectionStatus> ConnectionStatus { get; }
  }
}
