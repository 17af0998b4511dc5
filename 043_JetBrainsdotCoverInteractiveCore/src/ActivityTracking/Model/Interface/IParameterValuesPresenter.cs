namespace JetBrains.dotCover.Interactive.Core.ActivityTracking.Model.Interface
{
  /// <summary>Writes a tracked value as text.</summary>
  public interface IParameterValuesPresenter
  {
    string Present(long value);
  }
}
