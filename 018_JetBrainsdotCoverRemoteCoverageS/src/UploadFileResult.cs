/*
 * Message contract answering an upload with a success flag header and the remote file name.
 */
using System.ServiceModel;

namespace JetBrains.dotCover.RemoteCoverageServer.Api
{
  [MessageContract]
  public class UploadFileResult
  {
    [MessageHeader(MustUnderstand = true)]
    public bool Succeeded;

    [MessageBodyMember]
    public string RemoteFileName;
  }
}
