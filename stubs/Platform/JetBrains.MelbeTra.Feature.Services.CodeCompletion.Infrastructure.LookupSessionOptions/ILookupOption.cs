// Stand-in for the completion engine's option of a lookup session shown under its list (an engine, not rebuilt).
namespace JetBrains.MelbeTra.Feature.Services.CodeCompletion.Infrastructure.LookupSessionOptions
{
  public interface ILookupOption
  {
    string Text { get; }
  }
}
