// Stand-in for the platform's choice of how long a component lives once made.
namespace JetBrains.Application
{
  public enum Lifecycle
  {
    /// <summary>Made when first asked for; it may be dropped and made again.</summary>
    DemandReclaimable
  }
}
