// Stand-in for the platform's alter that is run once committed.

namespace JetBrains.Application.Alter
{
  public interface IAlterRunnable
  {
  }
}
