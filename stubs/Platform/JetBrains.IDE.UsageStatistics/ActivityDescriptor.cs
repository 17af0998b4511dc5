// Stand-in for the IDE's descriptor of a user's activity that the usage statistics count: its id.
namespace JetBrains.IDE.UsageStatistics
{
  public sealed class ActivityDescriptor
  {
    public ActivityDescriptor(string id)
    {
      Id = id;
    }

    public string Id { get; }
  }
}
