/*
 * Extension methods that render type names as text and remove every "global::" occurrence from the
 * result, including inside generic arguments. Full names come from the CLR name renderer. Open
 * generic names come from a renderer built with its own format items for the namespace, includes
 * and return targets.
 */
using System;
using JetBrains.dotMemory.Dal.Interface.Metadata;
using JetBrains.dotMemory.Model.Interface.Metadata;
using JetBrains.dotMemory.Model.Interface.Rendering;

namespace JetBrains.dotMemoryUnit.Server
{
  public static class TypeNameHelper
  {
    public static string GetTypeName(this IEitherType type)
    {
      return TruncateGlobalPrefix(ourFullTypeNameRenderer.Render(type).Text);
    }
    
    public static string GetTypeName(this IMetadataService metadataService, TypeId typeId)
    {
      // Resolves the runtime type through the metadata service before rendering it.
      return GetTypeName(metadataService.GetRuntimeType(typeId));
    }

    public static string GetGenericTypeName(this IRuntimeType type)
    {
      return TruncateGlobalPrefix(ourOpenGenericTypeNameRenderer.Render(type).Text);
    }

    private static string TruncateGlobalPrefix(string typeName)
    {
      return typeName.Replace("global::", "");
    }

    private static readonly TypeNameHighlightRenderer ourOpenGenericTypeNameRenderer = new TypeNameHighlightRenderer(
      new TypeNameRenderFormat(
        new TypeNameRenderFormat.Item(FormatTarget.Namespace, default(TextStyleType), TextStyleType.Number), 
        new TypeNameRenderFormat.Item(FormatTarget.Includes, default(TextStyleType), TextStyleType.Angled), 
        new TypeNameRenderFormat.Item(FormatTarget.Return, default(TextStyleType), TextStyleType.Angled)),
      TypeNameRenderFormat.NotRender);

    private static readonly TypeNameHighlightRenderer ourFullTypeNameRenderer = TypeNameRenderers.ClrNameRenderer;

  }
}
