// Stand-in for the platform's pump of the alters queued: it runs them until none is left.
namespace JetBrains.Application.Alter
{
  public interface IAlterHacksPump
  {
    void Pump();
  }
}
