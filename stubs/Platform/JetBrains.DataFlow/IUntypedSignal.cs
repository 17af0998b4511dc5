// Stand-in for the platform's signal whose value type is not named; the parts only name it.
namespace JetBrains.DataFlow
{
  public interface IUntypedSignal
  {
  }
}
