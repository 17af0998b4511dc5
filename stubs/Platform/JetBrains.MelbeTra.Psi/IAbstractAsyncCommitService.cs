// Stand-in for the platform's service that commits the documents in the background for its clients.
namespace JetBrains.MelbeTra.Psi
{
  public interface IAbstractAsyncCommitService
  {
    void RequestCommit(IAsyncCommitClient client);
  }
}
