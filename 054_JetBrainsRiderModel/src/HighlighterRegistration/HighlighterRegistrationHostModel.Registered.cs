using JetBrains.Platform.RdFramework;
using JetBrains.Util.PersistentMap;

// The values that HighlighterRegistrationHostModel registers for the highlighters' registry, which no file of
// the program holds: no file of this part names their fields, so each carries none and travels as its class
// name. DefaultRegistryModel is a registry beside CachedRegistryModel.
namespace JetBrains.Rider.Model.HighlighterRegistration
{
  public class IdeaTextAttributes : FieldlessValue<IdeaTextAttributes>
  {
  }

  public class IdeaTextAttributesKey : FieldlessValue<IdeaTextAttributesKey>
  {
  }

  public class IdeaHighlightInfoType : FieldlessValue<IdeaHighlightInfoType>
  {
  }

  public class RiderHighlighterProperties : FieldlessValue<RiderHighlighterProperties>
  {
  }

  public class RiderHighlighterRegistrationPack : FieldlessValue<RiderHighlighterRegistrationPack>
  {
  }

  public class RiderColorsSchemeEntry : FieldlessValue<RiderColorsSchemeEntry>
  {
  }

  public class RiderColorsSchemeModel : FieldlessValue<RiderColorsSchemeModel>
  {
  }

  public class HighlighterData : FieldlessValue<HighlighterData>
  {
  }

  public class RiderColorSettingsPageModel : FieldlessValue<RiderColorSettingsPageModel>
  {
  }

  public class MyList : FieldlessValue<MyList>
  {
  }

  public class DefaultRegistryModel : AbstractRegistryModel
  {
    public static new DefaultRegistryModel Read(SerializationCtx ctx, UnsafeReader reader) => new DefaultRegistryModel();

    public static new void Write(SerializationCtx ctx, UnsafeWriter writer, DefaultRegistryModel value)
    {
    }
  }
}
