/*
 * Data contract carrying a remote file's name and modification time back from storage queries.
 */
using System;
using System.Runtime.Serialization;

namespace JetBrains.dotCover.RemoteCoverageServer.Api
{
  [DataContract]
  public class RemoteFileInfo
  {
    [DataMember]
    public string FileName { get; set; }

    [DataMember]
    public DateTime FileModificationTime { get; set; }
  }
}
