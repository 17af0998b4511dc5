// Stand-in for the product's choice of whether the solution-wide analysis shows warnings besides errors.
namespace JetBrains.MelbeTra.Feature.Services.Daemon
{
  public enum SweaWarningsMode
  {
    ErrorsOnly,
    Warning
  }
}
