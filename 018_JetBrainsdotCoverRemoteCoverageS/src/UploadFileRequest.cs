/*
 * Message contract for a streamed upload. Identifying data travels in headers because a streamed
 * WCF message allows only the Stream as its body.
 */
using System;
using System.IO;
using System.ServiceModel;

namespace JetBrains.dotCover.RemoteCoverageServer.Api
{
  [MessageContract]
  public class UploadFileRequest
  {
    [MessageHeader(MustUnderstand = true)]
    public string ClientId;

    [MessageHeader(MustUnderstand = true)]
    public string StorageId;

    [MessageHeader(MustUnderstand = true)]
    public string FileNameInStorage;

    [MessageHeader(MustUnderstand = true)]
    public DateTime FileModificationTimeUtc;

    [MessageBodyMember(Order = 1)]
    public Stream FileByteStream;
  }
}
