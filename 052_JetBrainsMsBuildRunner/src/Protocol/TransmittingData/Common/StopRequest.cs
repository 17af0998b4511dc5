/*
 * Serializable stop request identified only by a Guid. An Id that is never set stays Guid.Empty.
 */
using System;

namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.Common
{
  [Serializable]
  public class StopRequest : IStopRequest
  {
    public Guid Id { get; set; }

    public override string ToString()
    {
      return string.Format("Id: {0}", Id);
    }
  }
}
