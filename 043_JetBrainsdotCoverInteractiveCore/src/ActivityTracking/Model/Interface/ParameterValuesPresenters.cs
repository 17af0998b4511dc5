/*
 * Turns a tracked number into the text sent with a tracked action, and one shared presenter
 * formats milliseconds.
 */
namespace JetBrains.dotCover.Interactive.Core.ActivityTracking.Model.Interface
{
  public static class ParameterValuesPresenters
  {
    public static class SharedParameterValuesPresenters
    {
      /// <summary>Milliseconds written as whole seconds.</summary>
      public static readonly IParameterValuesPresenter MillisecondsToSeconds = new MillisecondsAsSeconds();
    }

    private sealed class MillisecondsAsSeconds : IParameterValuesPresenter
    {
      /// <summary>
      /// Integer division truncates, so 1999 gives "1s" and 999 gives "0s".
      /// </summary>
      public string Present(long value) => $"{value / 1000}s";
    }
  }
}
