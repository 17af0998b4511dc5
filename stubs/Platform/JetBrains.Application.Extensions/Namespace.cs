// Stand-in for the platform's namespace of extension helpers of the application; it stands here so that the
// namespace, which parts import, exists. The parts built so far call none of its members.
namespace JetBrains.Application.Extensions
{
  public static class Namespace
  {
  }
}
