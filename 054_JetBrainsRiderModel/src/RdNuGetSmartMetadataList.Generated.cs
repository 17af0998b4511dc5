/*
 * Wraps a list of smart package metadata entries as a value object that can be compared, hashed,
 * pretty-printed and sent over the Rd protocol. Equality compares the list contents in order, so
 * two instances built from separate lists with equal elements in the same order compare equal.
 * Read turns the wire data into a list with the element-level list reader and passes it to the
 * constructor. Write emits only that list, so the wire form of this type is just the serialized
 * list of entries.
 */
namespace JetBrains.Rider.Model
{
  /// <summary>
  ///  Holds a list of package metadata (basically smart deserialization from Json). Can be <code>null</code> if
  ///  there are no results (search term is not found etc).
  /// </summary>
  public class RdNuGetSmartMetadataList : JetBrains.Platform.RdFramework.Base.IPrintable, System.IEquatable<RdNuGetSmartMetadataList>
  {
    
    
    /// <summary>
    ///  List of package metadata: versions, descriptions, authors etc, not contains target package versions.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    public System.Collections.Generic.List<JetBrains.Rider.Model.RdNuGetSmartMetadata> Items {get; private set;}
    
    /// <summary>
    /// Rejects a null list but accepts an empty one. The caller's list instance is stored as given,
    /// so changes the caller makes to it later show through Items.
    /// </summary>
    public RdNuGetSmartMetadataList([JetBrains.Annotations.NotNull] System.Collections.Generic.List<JetBrains.Rider.Model.RdNuGetSmartMetadata> items)
    {
      if (items == null) throw new System.ArgumentNullException("items");
      Items = items;
    }
    /// <summary>
    /// Requires the exact same runtime type, so a subclass instance never equals a base instance
    /// even when the items match. After that check it defers to the typed overload.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (object.ReferenceEquals(null, obj)) return false;
      if (object.ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((RdNuGetSmartMetadataList) obj);
    }
    
    public bool Equals(RdNuGetSmartMetadataList other)
    {
      if (object.ReferenceEquals(null, other)) return false;
      if (object.ReferenceEquals(this, other)) return true;
      
      // Order-sensitive element comparison using the default equality: [a, b] and [b, a] are
      // unequal, and two empty lists are equal.
      return System.Linq.Enumerable.SequenceEqual(Items, other.Items);
    }
    override public int GetHashCode()
    {
      unchecked
      {
        // Starts at 0 and folds in each field as r*31 + h. With one field the result is 31*0 plus
        // the list hash, so just the list hash. unchecked lets the arithmetic wrap instead of
        // throwing on overflow.
        int __r = 0;
        __r = __r * 31 + JetBrains.Util.CollectionUtil.GetHashCode(Items);
        return __r;
      }
    }
    public void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      printer.Println("RdNuGetSmartMetadataList (");
      using(printer.IndentCookie()){
        printer.Print("items = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Items, printer); printer.Println();
      }
      printer.Print(")");
    }
    
    /// <summary>
    ///  Returns the text representation of this object.
    /// </summary>
    override public string ToString()
    {
      // Renders through Print, so a field added there also shows up in the string form.
      var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
    
    // custom serializers
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<System.Collections.Generic.List<JetBrains.Rider.Model.RdNuGetSmartMetadata>> ReadRdNuGetSmartMetadataList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List(RdNuGetSmartMetadata.Read);
    /// <summary>
    /// Mirror of Write: the payload is only the list, which is read and then wrapped.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<RdNuGetSmartMetadataList> Read = (ctx, reader) =>
    {
      var items = ReadRdNuGetSmartMetadataList(ctx, reader);
      return new RdNuGetSmartMetadataList(items);
    };
    
    public static  JetBrains.Platform.RdFramework.CtxWriteDelegate<System.Collections.Generic.List<JetBrains.Rider.Model.RdNuGetSmartMetadata>> WriteRdNuGetSmartMetadataList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List(RdNuGetSmartMetadata.Write);
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<RdNuGetSmartMetadataList> Write = (ctx, writer, value) =>
    {
      // Writes only the list. Read must consume exactly this, so any new field needs matching
      // changes in both delegates.
      WriteRdNuGetSmartMetadataList(ctx, writer, value.Items);
    };
  }
}
