using System.Resources;
using JetBrains.Application.I18n;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Resources
{
  /// <summary>
  /// The part's strings, read by name from the assembly's resources of this name; a string that
  /// they don't hold is null.
  /// </summary>
  public static class Strings
  {
    private static readonly JetResourceManager ourResourceManager = new JetResourceManager(
      new ResourceManager("JetBrains.PsiFeatures.UIInteractive.Features.Resources.Strings", typeof(Strings).Assembly));

    public static string _CachesSeemsToBeCorrupted_Text => ourResourceManager.GetString("_CachesSeemsToBeCorrupted_Text");

    public static string CreateTracepoint_Caption => ourResourceManager.GetString("CreateTracepoint_Caption");
  }
}
