// Stand-in for the platform's defines of the product's build: this is not a development build.

namespace JetBrains.Application.BuildScript
{
  public static class GlobalDefines
  {
    public static bool IsDevelopmentBuild => false;
  }
}
