/*
 * Data contract enum giving the severity of a message written to launch output.
 */
using System.Runtime.Serialization;

namespace JetBrains.dotCover.RemoteCoverageServer.Api.Callbacks
{
  [DataContract]
  public enum LaunchOutputSeverity
  {
    [EnumMember]
    Info,
    [EnumMember]
    Warning,
    [EnumMember]
    Error
  }
}
