// Stand-in for the platform's typed clone.
namespace JetBrains.Util
{
  public interface ICloneable<out T>
  {
    T Clone();
  }
}
