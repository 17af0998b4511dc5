// Stand-in for the platform's change provider: a source of changes that the change manager passes on.
namespace JetBrains.Application.changes
{
  public interface IChangeProvider
  {
  }
}
