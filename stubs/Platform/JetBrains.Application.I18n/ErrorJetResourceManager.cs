// Stand-in for the platform's manager of resources used while no culture is set.

namespace JetBrains.Application.I18n
{
  /// <summary>The manager of no resources, used while no culture is set: it has no string.</summary>
  public sealed class ErrorJetResourceManager : JetResourceManager
  {
    public static readonly ErrorJetResourceManager Instance = new ErrorJetResourceManager();

    private ErrorJetResourceManager() : base(null)
    {
    }
  }
}
