/*
 * Holds one menu entry: an Id, an icon, a name, a description and the ProfileGroup it launches.
 */
using JetBrains.Annotations;
using JetBrains.UI.Icons;

namespace JetBrains.dotCover.StandaloneRunner.History.Impl
{
  internal sealed class ProfileMenuNode : IProfileMenuNode, IMenuNode
  {
    public int Id { [UsedImplicitly] get; set; }
    public IconId Image { [UsedImplicitly] get; set; }
    public string Name { [UsedImplicitly] get; set; }
    public string Description { [UsedImplicitly] get; set; }
    public ProfileGroup Group { [UsedImplicitly] get; set; }
  }
}
