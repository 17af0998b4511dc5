// Stand-in for the platform's controller of a live tree model's regrouping in the background (none here: the stand-in
// model regroups at once).
namespace JetBrains.Application.UI.TreeModels.New
{
  public interface IAsyncRegroupingController<in TGroup>
  {
  }
}
