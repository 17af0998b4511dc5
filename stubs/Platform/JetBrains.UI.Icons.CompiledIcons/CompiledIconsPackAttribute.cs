// Stand-in for the platform's mark of a compiled icon pack: an assembly carries one per pack, naming the pack's resource.
using System;

namespace JetBrains.UI.Icons.CompiledIcons
{
  [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
  public sealed class CompiledIconsPackAttribute : Attribute
  {
    /// <summary>The pack's resource name; the pack's rendered images stand in the static class named after its MD5 hash.</summary>
    public string IconPackResourceIdentification { get; set; }
  }
}
