namespace JetBrains.dotCover.Interactive.Core.ActivityTracking.Model.Interface
{
  /// <summary>Rounds a tracked value to one of few steps, so that values near each other count alike.</summary>
  public interface IParameterValuesQuantizer
  {
    long Quantize(long value);
  }
}
