// Stand-in for the platform's signal that carries no value; the parts only name the type.
namespace JetBrains.DataFlow
{
  public interface ISimpleSignal
  {
  }
}
