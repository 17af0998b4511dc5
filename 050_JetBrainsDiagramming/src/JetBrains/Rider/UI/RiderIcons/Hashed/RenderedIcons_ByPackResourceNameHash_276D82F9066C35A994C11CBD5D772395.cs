using JetBrains.Annotations;
using JetBrains.Diagnostics;
using JetBrains.UI.Icons;
using JetBrains.Util;
using JetBrains.Util.Media;
namespace JetBrains.Rider.UI.RiderIcons.Hashed
{
  public sealed partial class RenderedIcons_ByPackResourceNameHash_276D82F9066C35A994C11CBD5D772395
  {
  }
}
