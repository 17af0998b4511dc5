// Stand-in for the profilers' data pipe that values are put into.
namespace JetBrains.Common.Util.DataPipes
{
  public interface IDataController<T> : IDataProvider<T>
  {
    /// <summary>The last value put in; setting it hands it to the subscribers.</summary>
    T Value { get; set; }
  }
}
