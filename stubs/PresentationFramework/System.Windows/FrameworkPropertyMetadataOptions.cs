// Stand-in for WPF's options of a framework property's metadata (PresentationFramework; test-only WPF under Mono): the
// options that 029's canvas registers its properties with; with no layout or binding engine here, none acts.
namespace System.Windows
{
  [Flags]
  public enum FrameworkPropertyMetadataOptions
  {
    None = 0,
    AffectsMeasure = 1,
    AffectsArrange = 2,
    AffectsParentMeasure = 4,
    AffectsParentArrange = 8,
    AffectsRender = 16,
    Inherits = 32,
    OverridesInheritanceBehavior = 64,
    NotDataBindable = 128,
    BindsTwoWayByDefault = 256,
    Journal = 1024,
    SubPropertiesDoNotAffectRender = 2048
  }
}
