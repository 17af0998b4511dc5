using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

// The values that HighlighterRegistrationHostModel registers for the highlighters' registry, which no file of
// the program holds: no file of this part names their fields, so each carries none and travels as its class
// name. DefaultRegistryModel is a registry beside CachedRegistryModel.
namespace JetBrains.Rider.Model.HighlighterRegistration
{
  public class IdeaTextAttributes : IPrintable
  {
    public static IdeaTextAttributes Read(SerializationCtx ctx, UnsafeReader reader) => new IdeaTextAttributes();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, IdeaTextAttributes value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("IdeaTextAttributes ()");

    public override bool Equals(object obj) => obj is IdeaTextAttributes;

    public override int GetHashCode() => 0;
  }

  public class IdeaTextAttributesKey : IPrintable
  {
    public static IdeaTextAttributesKey Read(SerializationCtx ctx, UnsafeReader reader) => new IdeaTextAttributesKey();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, IdeaTextAttributesKey value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("IdeaTextAttributesKey ()");

    public override bool Equals(object obj) => obj is IdeaTextAttributesKey;

    public override int GetHashCode() => 0;
  }

  public class IdeaHighlightInfoType : IPrintable
  {
    public static IdeaHighlightInfoType Read(SerializationCtx ctx, UnsafeReader reader) => new IdeaHighlightInfoType();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, IdeaHighlightInfoType value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("IdeaHighlightInfoType ()");

    public override bool Equals(object obj) => obj is IdeaHighlightInfoType;

    public override int GetHashCode() => 0;
  }

  public class RiderHighlighterProperties : IPrintable
  {
    public static RiderHighlighterProperties Read(SerializationCtx ctx, UnsafeReader reader) => new RiderHighlighterProperties();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RiderHighlighterProperties value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("RiderHighlighterProperties ()");

    public override bool Equals(object obj) => obj is RiderHighlighterProperties;

    public override int GetHashCode() => 0;
  }

  public class RiderHighlighterRegistrationPack : IPrintable
  {
    public static RiderHighlighterRegistrationPack Read(SerializationCtx ctx, UnsafeReader reader) => new RiderHighlighterRegistrationPack();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RiderHighlighterRegistrationPack value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("RiderHighlighterRegistrationPack ()");

    public override bool Equals(object obj) => obj is RiderHighlighterRegistrationPack;

    public override int GetHashCode() => 0;
  }

  public class RiderColorsSchemeEntry : IPrintable
  {
    public static RiderColorsSchemeEntry Read(SerializationCtx ctx, UnsafeReader reader) => new RiderColorsSchemeEntry();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RiderColorsSchemeEntry value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("RiderColorsSchemeEntry ()");

    public override bool Equals(object obj) => obj is RiderColorsSchemeEntry;

    public override int GetHashCode() => 0;
  }

  public class RiderColorsSchemeModel : IPrintable
  {
    public static RiderColorsSchemeModel Read(SerializationCtx ctx, UnsafeReader reader) => new RiderColorsSchemeModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RiderColorsSchemeModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("RiderColorsSchemeModel ()");

    public override bool Equals(object obj) => obj is RiderColorsSchemeModel;

    public override int GetHashCode() => 0;
  }

  public class HighlighterData : IPrintable
  {
    public static HighlighterData Read(SerializationCtx ctx, UnsafeReader reader) => new HighlighterData();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, HighlighterData value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("HighlighterData ()");

    public override bool Equals(object obj) => obj is HighlighterData;

    public override int GetHashCode() => 0;
  }

  public class RiderColorSettingsPageModel : IPrintable
  {
    public static RiderColorSettingsPageModel Read(SerializationCtx ctx, UnsafeReader reader) => new RiderColorSettingsPageModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RiderColorSettingsPageModel value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("RiderColorSettingsPageModel ()");

    public override bool Equals(object obj) => obj is RiderColorSettingsPageModel;

    public override int GetHashCode() => 0;
  }

  public class MyList : IPrintable
  {
    public static MyList Read(SerializationCtx ctx, UnsafeReader reader) => new MyList();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, MyList value)
    {
    }

    public void Print(PrettyPrinter printer) => printer.Print("MyList ()");

    public override bool Equals(object obj) => obj is MyList;

    public override int GetHashCode() => 0;
  }

  public class DefaultRegistryModel : AbstractRegistryModel
  {
    public static new DefaultRegistryModel Read(SerializationCtx ctx, UnsafeReader reader) => new DefaultRegistryModel();

    public static new void Write(SerializationCtx ctx, UnsafeWriter writer, DefaultRegistryModel value)
    {
    }
  }
}
