// Stand-in for the platform's licensing: how a product may be used while it is evaluated.
namespace JetBrains.Application.License2
{
  public enum EvaluationUsageMode
  {
    Limited
  }
}
