/*
 * Builds a service's relative endpoint path from its contract type.
 */
using System;

namespace JetBrains.dotCover.RemoteCoverageServer.Api
{
  public static class RemoteCoverageServerServicesAddressHelper
  {
    public static string GetRelativeServiceAddress(Type serviceContractType)
    {
      // Uses only the short type name, so IVersionService gives
      // dotCover/RemoteCoverageServer/IVersionService.
      return string.Format("dotCover/RemoteCoverageServer/{0}", serviceContractType.Name);
    }
  }
}
