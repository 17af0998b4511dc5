// Stand-in for the platform's diagnostics entry; it stands here so that the namespace JetBrains.Diagnostics, which parts
// import, exists. The parts built so far call none of its members.
namespace JetBrains.Diagnostics
{
  public static class Log
  {
  }
}
