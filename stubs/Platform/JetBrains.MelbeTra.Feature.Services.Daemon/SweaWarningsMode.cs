// Stand-in for the product's choice of whether the solution-wide analysis shows warnings besides errors.
namespace JetBrains.MelbeTra.Feature.Services.Daemon
{
  public enum SweaWarningsMode
  {
    ErrorsOnly,
    Warning,
    /// <summary>Warnings are not followed.</summary>
    Disabled,
    /// <summary>Warnings are followed but not shown.</summary>
    Unaware,
    /// <summary>Warnings are followed and shown.</summary>
    Aware
  }
}
