/*
 * Holds the content of a popup whose chosen item comes back through one reactive property. The
 * kind, item list, optional title, timestamp pairs and position are fixed plain values, and
 * executeItem is the only member bound into the protocol. Write emits the fields in declaration
 * order and Read consumes them in that same order, then passes the deserialized property to the
 * internal constructor; the public constructor creates a fresh property instead. Once the model is
 * attached, Identify gives the property its id and Init binds it under the key "executeItem".
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// <p><code>
  /// class BlockingAuxiliaryPopupModel {<br/>
  ///   sort: AuxiliaryPopupKind<br/>
  ///   items: List&lt;JetPopupModelItem&gt; no_ext<br/>
  ///   executeItem: Property&lt;ActionTask?&gt; optimizeNested no_ext<br/>
  ///   no_ext title: String?<br/>
  ///   timestamps: List&lt;ContextPair&gt; no_ext<br/>
  ///   place: PopupPositionInfo no_ext<br/>
  /// }<br/>
  /// </code></p>
  /// </summary>
  public class BlockingAuxiliaryPopupModel : RdBindableBase
  {
    /// <summary>
    /// Backing field for ExecuteItem and the only member that Init and Identify touch, so it is the
    /// only part of this model that takes part in binding.
    /// </summary>
    [NotNull] private readonly RdProperty<ActionTask> _executeItem;
    /// <summary>
    /// <p>Required when: none</p>
    /// <p>Reserved in: none</p>
    /// </summary>
    public AuxiliaryPopupKind Sort { get; private set; }
    /// <summary>
    /// <p>Required when: none</p>
    /// <p>Reserved in: none</p>
    /// </summary>
    [NotNull]
    public List<JetPopupModelItem> Items { get; private set; }
    [NotNull]
    public IRdProperty<ActionTask> ExecuteItem
    {
      get { return _executeItem; }
    }
    
    /// <summary>
    /// <p>Required when: none</p>
    /// <p>Reserved in: none</p>
    /// </summary>
    [CanBeNull]
    public string Title { get; private set; }
    /// <summary>
    /// <p>Required when: none</p>
    /// <p>Reserved in: none</p>
    /// </summary>
    [NotNull]
    public List<ContextPair> Timestamps { get; private set; }
    /// <summary>
    /// <p>Required when: none</p>
    /// <p>Reserved in: none</p>
    /// </summary>
    [NotNull]
    public PopupPositionInfo Place { get; private set; }
    
    /// <summary>
    /// Read uses this constructor so the property restored from the stream is kept rather than
    /// replaced. A null for any reference argument except title throws ArgumentNullException.
    /// </summary>
    internal BlockingAuxiliaryPopupModel (AuxiliaryPopupKind sort, [NotNull] List<JetPopupModelItem> items, [NotNull] RdProperty<ActionTask> executeItem, [CanBeNull] string title, [NotNull] List<ContextPair> timestamps, [NotNull] PopupPositionInfo place) 
    {
      if (items == null) throw new ArgumentNullException("items");
      if (executeItem == null) throw new ArgumentNullException("executeItem");
      if (timestamps == null) throw new ArgumentNullException("timestamps");
      if (place == null) throw new ArgumentNullException("place");
      Sort = sort;
      Items = items;
      _executeItem = executeItem;
      Title = title;
      Timestamps = timestamps;
      Place = place;
    }
    /// <summary>
    /// Creates an unbound property with OptimizeNested set, matching the optimizeNested option in
    /// the model description above.
    /// </summary>
    public BlockingAuxiliaryPopupModel (AuxiliaryPopupKind sort, List<JetPopupModelItem> items, string title, List<ContextPair> timestamps, PopupPositionInfo place) : this(sort, items, new RdProperty<ActionTask>() {OptimizeNested = true}, title, timestamps, place)
    {
    }
    #region Serializer
    
    public static BlockingAuxiliaryPopupModel Read(SerializationCtx ctx, UnsafeReader reader)
    {
      var sort = (AuxiliaryPopupKind)reader.ReadInt();
      var items = new List<JetPopupModelItem>();
      var itemsSize = reader.ReadInt();
      // Presizing from the count read off the stream avoids regrowth; a count of 0 gives an empty
      // list and skips the loop.
      items.Capacity = itemsSize;
      for (int i = 0; i < itemsSize; i++)
      {
        items.Add(JetPopupModelItem.Read(ctx, reader));
      }
      
      // The property is read after the items and before the title, mirroring the order Write uses,
      // because the stream carries no field tags.
      var executeItem = RdProperty<ActionTask>.Read(ctx, reader);
      // A presence flag precedes the title: false yields null and no string is read.
      var title = reader.ReadNullness() ? reader.ReadString() : null;
      var timestamps = new List<ContextPair>();
      var timestampsSize = reader.ReadInt();
      timestamps.Capacity = timestampsSize;
      for (int i = 0; i < timestampsSize; i++)
      {
        timestamps.Add(ContextPair.Read(ctx, reader));
      }
      
      var place = PopupPositionInfo.Read(ctx, reader);
      return new BlockingAuxiliaryPopupModel(sort, items, executeItem, title, timestamps, place);
    }
    
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, BlockingAuxiliaryPopupModel value)
    {
      writer.Write((int)value.Sort);
      writer.Write(value.Items.Count);
      
      foreach (var item in value.Items)
      {
        JetPopupModelItem.Write(ctx, writer, item);
      }
      // Writes the property itself, not just its current value, so Read can rebuild an RdProperty
      // from it.
      RdProperty<ActionTask>.Write(ctx, writer, value._executeItem);
      // WriteNullness writes the presence flag and returns whether the title follows, so a null
      // title costs only the flag.
      if (writer.WriteNullness(value.Title)) writer.Write(value.Title);
      writer.Write(value.Timestamps.Count);
      
      foreach (var item in value.Timestamps)
      {
        ContextPair.Write(ctx, writer, item);
      }
      PopupPositionInfo.Write(ctx, writer, value.Place);
    }
    #endregion
    
    
    //IPrintable
    public override void Print(PrettyPrinter printer)
    {
      printer.Println("BlockingAuxiliaryPopupModel (");
      using (printer.IndentCookie())
      {
        printer.Print("sort = "); Sort.PrintEx(printer);
        printer.Println();
        printer.Print("items = "); Items.PrintEx(printer);
        printer.Println();
        printer.Print("executeItem = "); _executeItem.PrintEx(printer);
        printer.Println();
        printer.Print("title = "); Title.PrintEx(printer);
        printer.Println();
        printer.Print("timestamps = "); Timestamps.PrintEx(printer);
        printer.Println();
        printer.Print("place = "); Place.PrintEx(printer);
        printer.Println();
      }
      printer.Print(")");
    }
    
    
    protected override void Init(Lifetime lifetime)
    {
      // Binds the property to this model under the name "executeItem" for the given lifetime;
      // Items, Title, Timestamps and Place are plain values and get no binding.
      _executeItem.Bind(lifetime, this, "executeItem");
    }
    
    public override void Identify(IIdentities ids)
    {
      _executeItem.Identify(ids);
    }
  }
}
