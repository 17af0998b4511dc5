// Stand-in for the platform's property interface: a value whose changes can be followed; the parts only name it.
namespace JetBrains.DataFlow
{
  public interface IProperty<T>
  {
  }
}
