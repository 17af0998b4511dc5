// Stand-in for the protocol framework's side of a connection that ids are handed out for.
namespace JetBrains.Rd
{
  public enum IdKind
  {
    Client,
    Server
  }
}
