// Stand-in for the newer protocol framework's id of an entity, as the older namespace's callers name it: the id that
// a model is identified with when it is bound to a local protocol for a test or a page of its own.
namespace JetBrains.Platform.RdFramework
{
  public readonly struct RdId
  {
    public RdId(long value)
    {
      Value = value;
    }

    public long Value { get; }

    /// <summary>Below the ids that either side of a connection hands out, so it meets none of them.</summary>
    public static RdId TestValue => new RdId(-1);
  }
}
