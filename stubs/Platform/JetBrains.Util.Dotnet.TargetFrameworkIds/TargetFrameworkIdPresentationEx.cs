// Stand-in for the platform's helpers of target framework ids: none or the default, and the name shown (none for none).
namespace JetBrains.Util.Dotnet.TargetFrameworkIds
{
  public static class TargetFrameworkIdPresentationEx
  {
    public static bool IsNullOrDefault(this TargetFrameworkId id) => id == null || string.IsNullOrEmpty(id.ToString());

    extension(TargetFrameworkId id)
    {
      public string PresentableString => id?.ToString() ?? string.Empty;
    }
  }
}
