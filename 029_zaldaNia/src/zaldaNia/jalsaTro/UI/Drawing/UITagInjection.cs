using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.jalsaTro.UI.Drawing.Common;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  ///<summary>
  /// An <see cref="T:zaldaNia.jalsaTro.UI.Drawing.IUserTagProvider" /> that stores the user tag of an item
  /// in the map of the tag registry that is identified by <see cref="P:zaldaNia.jalsaTro.UI.Drawing.MapperRegistryTagProvider.MapperRegistryTag" />.
  ///</summary>
  public sealed class MapperRegistryTagProvider : IUserTagProvider
  {
    private object mapperRegistryTag;

    /// <summary>
    /// Gets or sets the tag that identifies the map in the tag registry.
    /// </summary>
    public object MapperRegistryTag
    {
      get { return mapperRegistryTag; }
      set { mapperRegistryTag = value; }
    }

    /// <summary>
    /// Returns the value that is stored for <paramref name="forItem" /> in the map.
    /// </summary>
    /// <param name="forItem">The item to provide the user tag for.</param>
    /// <param name="context">The context.</param>
    [SuppressMessage("Microsoft.Design", "CA1062")]
    public object GetUserTag(IModelItem forItem, ILookupSource context)
    {
      // Needs an ITagRegistryOwner found through the context; without one, or without a registry
      // tag, no value is read.
      ITagRegistryOwner owner = context.Lookup(typeof(ITagRegistryOwner)) as ITagRegistryOwner;
      if (owner != null && mapperRegistryTag != null)
      {
        ITagRegistry tags = owner.Tags;
        IRemovableMap<object, object> tagMap = TagRegistryExtensions.GetMapper(tags, mapperRegistryTag);
        if (tagMap != null)
        {
          // Uses the item itself as the key, so each model item has its own entry in the map.
          return tagMap[forItem];
        }
      }
      return null;
    }

    /// <summary>
    /// Stores <paramref name="newTag" /> for <paramref name="forItem" /> in the map.
    /// </summary>
    /// <param name="forItem">The item to provide the user tag for.</param>
    /// <param name="newTag">The value the user tag is to be set to.</param>
    /// <param name="context">The context.</param>
    [SuppressMessage("Microsoft.Design", "CA1062")]
    public bool SetUserTag(IModelItem forItem, object newTag, ILookupSource context)
    {
      // Same lookup as GetUserTag; returns false and stores nothing when the owner, the tag or the
      // map is missing.
      ITagRegistryOwner owner = context.Lookup(typeof(ITagRegistryOwner)) as ITagRegistryOwner;
      if (owner != null && mapperRegistryTag != null)
      {
        ITagRegistry tags = owner.Tags;
        IRemovableMap<object, object> tagMap = TagRegistryExtensions.GetMapper(tags, mapperRegistryTag);
        if (tagMap != null)
        {
          tagMap[forItem] = newTag;
          return true;
        }
      }
      return false;
    }
  }

  internal class UserTagProviderConverter : TypeConverter
  {

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return sourceType == typeof(string);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      // Compares the whole string exactly and case-sensitively; any other text, including null,
      // yields null rather than an error.
      if (Object.Equals("TagOwnerUserTagProvider.Instance", value))
      {
        return DefaultUserTagProvider.Instance;
      }
      if (Object.Equals("VoidUserTagProvider.Instance", value))
      {
        return NullUserTagProvider.Instance;
      }
      if (Object.Equals("Lookups.EmptyContextLookup", value))
      {
        return Lookups.EmptyContextLookup as IUserTagProvider;
      }
      
      return null;
    }

  }
}
