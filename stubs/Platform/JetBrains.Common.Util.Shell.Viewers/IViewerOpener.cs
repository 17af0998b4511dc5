// Stand-in for the product's opener of snapshot viewers; it stands here so that the namespace
// JetBrains.Common.Util.Shell.Viewers, which the parts import, exists. The parts call none of its members.
namespace JetBrains.Common.Util.Shell.Viewers
{
  public interface IViewerOpener
  {
  }
}
