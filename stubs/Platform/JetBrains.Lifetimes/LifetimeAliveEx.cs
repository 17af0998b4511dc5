// Stand-in for the platform's lifetime that has ended, asked the other way round.
namespace JetBrains.Lifetimes
{
  public static class LifetimeAliveEx
  {
    extension(Lifetime lifetime)
    {
      public bool IsNotAlive => !lifetime.IsAlive;
    }
  }
}
