// Stand-in for the platform's answer to an alter request.

namespace JetBrains.Application.Alter
{
  public interface IAlterResponse
  {
  }
}
