// Stand-in for the profilers' makers of data pipes.
namespace JetBrains.Common.Util.DataPipes
{
  public static class DataProviders
  {
    /// <summary>A pipe to put values into.</summary>
    public static IDataController<T> Create<T>() => new DataController<T>();

    /// <summary>A pipe that holds the value, until another is put in.</summary>
    public static IDataController<T> Create<T>(T value) => new DataController<T>(value);

    public static IDataProvider<T> AsDataProvider<T>(this T value) => Create(value);

    /// <summary>Always false.</summary>
    public static readonly IDataProvider<bool> False = Create(false);

    /// <summary>A source whose each Raise makes the pipes that start from it compute anew.</summary>
    public static SignalController CreateSignal() => new SignalController();
  }
}
