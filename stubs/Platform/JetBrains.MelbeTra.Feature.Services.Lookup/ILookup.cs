// Stand-in for the completion engine's lookup: a completion session shown in a lookup window.
namespace JetBrains.MelbeTra.Feature.Services.Lookup
{
  public interface ILookup
  {
    bool IsClosed { get; }

    void Close();
  }
}
