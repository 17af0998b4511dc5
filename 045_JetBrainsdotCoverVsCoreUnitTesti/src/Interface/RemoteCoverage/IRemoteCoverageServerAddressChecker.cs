/*
 * Validates a server address, reporting failure text through an out parameter.
 */
namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.Interface.RemoteCoverage
{
  public interface IRemoteCoverageServerAddressChecker
  {
    bool CheckServerAddress(string serverAddress, out string errorMessage);
  }
}
