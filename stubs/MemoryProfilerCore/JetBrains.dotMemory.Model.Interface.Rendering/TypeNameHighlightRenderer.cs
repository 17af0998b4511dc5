// Stand-in for the memory profiler's renderer of type names: the full name, or with the format's generics by number
// the open generic name ("System.Collections.Generic.List`1"); the second format is for nested names, not rendered.
using System.Text.RegularExpressions;
using JetBrains.dotMemory.Model.Interface.Metadata;

namespace JetBrains.dotMemory.Model.Interface.Rendering
{
  public sealed class TypeNameHighlightRenderer
  {
    private readonly TypeNameRenderFormat myFormat;

    public TypeNameHighlightRenderer(TypeNameRenderFormat format, TypeNameRenderFormat nestedFormat)
    {
      myFormat = format;
    }

    public RenderedText Render(IEitherType type)
    {
      var name = type.FullName;
      if (!myFormat.GenericsByNumber)
        return new RenderedText(name);
      var open = name.IndexOf('<');
      if (open < 0)
        return new RenderedText(name);
      var arguments = Regex.Matches(name.Substring(open), ",").Count + 1;
      return new RenderedText(name.Substring(0, open) + "`" + arguments);
    }
  }
}
