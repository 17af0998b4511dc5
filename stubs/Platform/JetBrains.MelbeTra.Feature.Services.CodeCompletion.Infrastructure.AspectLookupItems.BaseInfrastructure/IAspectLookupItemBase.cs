// Stand-in for the completion engine's lookup item made of aspects: its presentation, worked out when first read.
namespace JetBrains.MelbeTra.Feature.Services.CodeCompletion.Infrastructure.AspectLookupItems.BaseInfrastructure
{
  public interface IAspectLookupItemBase
  {
    object Presentation { get; }
  }
}
