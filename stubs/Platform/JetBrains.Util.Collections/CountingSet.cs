// Stand-in for the platform's counting set; it stands here so that the namespace JetBrains.Util.Collections, which parts import, exists. The parts built so far call none of its members.
namespace JetBrains.Util.Collections
{
  public class CountingSet<T>
  {
  }
}
