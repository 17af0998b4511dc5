// Stand-in for the platform's request of a change (an alter) that both processes apply in one order.

namespace JetBrains.Application.Alter
{
  public interface IAlterRequest
  {
  }
}
