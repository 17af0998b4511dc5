// Stand-in for the memory profiler's renderers of type names in common use.
namespace JetBrains.dotMemory.Model.Interface.Rendering
{
  public static class TypeNameRenderers
  {
    /// <summary>The full name as the runtime writes it, with generic arguments in angle brackets.</summary>
    public static readonly TypeNameHighlightRenderer ClrNameRenderer = new TypeNameHighlightRenderer(
      new TypeNameRenderFormat(new TypeNameRenderFormat.Item(FormatTarget.Namespace, TextStyleType.Plain, TextStyleType.Angled)), TypeNameRenderFormat.NotRender);
  }
}
