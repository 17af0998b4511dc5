// Stand-in for the product's descriptor of search results that can be shown again later, from a restore point.
using JetBrains.MelbeTra.Feature.Services.Navigation.Requests;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.Descriptors
{
  public interface IRestorableDescriptor
  {
    SearchRequestRestorePoint CreateRestorePoint();

    /// <summary>Whether the descriptor is dropped once its results are hidden.</summary>
    bool ShouldBeUnloaded { get; }
  }
}
