/*
 * WCF contract for file storages keyed by client id and storage id. It can check, create and
 * remove a storage, query a stored file's info, and upload a file as a streamed message.
 */
using System;
using System.ServiceModel;

namespace JetBrains.dotCover.RemoteCoverageServer.Api
{
  [ServiceContract]
  public interface IFileStorageService
  {
    [OperationContract]
    bool StorageExists(string clientId, string storageId);

    [OperationContract]
    void CreateStorage(string clientId, string storageId);

    [OperationContract]
    RemoteFileInfo TryGetRemoteFileInfo(string clientId, string storageId, string fileNameInStorage);

    /// <summary>
    /// The Begin/End pair forms the asynchronous pattern. EndUploadFile has no OperationContract
    /// because WCF maps both methods to one operation.
    /// </summary>
    [OperationContract(AsyncPattern = true)]
    IAsyncResult BeginUploadFile(UploadFileRequest request, AsyncCallback callback, object state);

    UploadFileResult EndUploadFile(IAsyncResult asyncResult);

    [OperationContract]
    void RemoveStorage(string clientId, string storageId);
  }
}
