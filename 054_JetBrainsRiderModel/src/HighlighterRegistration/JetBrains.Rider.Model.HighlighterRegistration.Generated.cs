/*
 * Defines the registry value that a host model sends as one property: an abstract base whose Read
 * and Write pick the concrete subtype at run time, and a cached subtype that holds only a list of
 * attribute id strings. The cached subtype is written as that single list and read back by passing
 * the list to its constructor, so the stream holds nothing else. It has no reactive members, so
 * binding and identifying it do nothing. Printing shows the list inside a labelled, indented
 * block.
 */
using System;


namespace JetBrains.Rider.Model.HighlighterRegistration
{
  public abstract class AbstractRegistryModel : JetBrains.Platform.RdFramework.Base.RdBindableBase
  {
    /// <summary>
    /// Protected, so an instance can only come from a subclass; reads and writes through the base
    /// always deal with a concrete subtype.
    /// </summary>
    protected AbstractRegistryModel() {}
    /// <summary>
    /// Both delegates go through Polymorphic, which finds the concrete type's own Read or Write
    /// among the protocol's registered serializers.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.HighlighterRegistration.AbstractRegistryModel> Read = JetBrains.Platform.RdFramework.Impl.Polymorphic<JetBrains.Rider.Model.HighlighterRegistration.AbstractRegistryModel>.Read;
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.HighlighterRegistration.AbstractRegistryModel> Write = JetBrains.Platform.RdFramework.Impl.Polymorphic<JetBrains.Rider.Model.HighlighterRegistration.AbstractRegistryModel>.Write;
    
    
    
    }
  public class CachedRegistryModel : JetBrains.Rider.Model.HighlighterRegistration.AbstractRegistryModel
  {
    [JetBrains.Annotations.NotNull] public System.Collections.Generic.List<string> CachedAttributesIds { get; private set; }
    
    /// <summary>
    /// Throws ArgumentNullException on a null list, but an empty list is accepted. The list is
    /// stored as the same reference that was passed in.
    /// </summary>
    public CachedRegistryModel([JetBrains.Annotations.NotNull] System.Collections.Generic.List<string> cachedAttributesIds)
    {
      if (cachedAttributesIds == null) throw new ArgumentNullException("cachedAttributesIds");
      CachedAttributesIds = cachedAttributesIds;
    }
    /// <summary>
    /// Left empty because the model has no reactive members that need a lifetime.
    /// </summary>
    protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
    {
    }
    /// <summary>
    /// Nothing to identify: the only state is a plain list of strings.
    /// </summary>
    public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids)
    {
    }
    
    
    public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      printer.Println("CachedRegistryModel (");
      using (printer.IndentCookie())
      {
        printer.Print("cachedAttributesIds = ");
        CachedAttributesIds.PrintEx(printer);
        printer.Println();
      }
      printer.Print(")");
    }
    public override string ToString()
    {
      var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
    
    
    /// <summary>
    /// Reads a list whose items are each read with ReadString; it must stay paired with
    /// WriteStringList so both sides agree on the item format.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<System.Collections.Generic.List<string>> ReadStringList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<string>(JetBrains.Platform.RdFramework.Impl.Serializers.ReadString);
    
    /// <summary>
    /// Reads exactly the one list that Write emits and hands it to the public constructor, so
    /// nothing else may be added to the stream on one side only.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.HighlighterRegistration.CachedRegistryModel> Read = new JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.HighlighterRegistration.CachedRegistryModel>(
      (JetBrains.Platform.RdFramework.SerializationCtx ctx, JetBrains.Util.PersistentMap.UnsafeReader reader) =>
      {
        var _CachedAttributesIds = JetBrains.Rider.Model.HighlighterRegistration.CachedRegistryModel.ReadStringList(ctx, reader);
        return new CachedRegistryModel(_CachedAttributesIds);
      });
    
    
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<System.Collections.Generic.List<string>> WriteStringList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<string>(JetBrains.Platform.RdFramework.Impl.Serializers.WriteString);
    
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.HighlighterRegistration.CachedRegistryModel> Write = new JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.HighlighterRegistration.CachedRegistryModel>(
      (JetBrains.Platform.RdFramework.SerializationCtx ctx, JetBrains.Util.PersistentMap.UnsafeWriter writer, JetBrains.Rider.Model.HighlighterRegistration.CachedRegistryModel value) =>
      {
        // Writes only the id list, in the same form ReadStringList expects.
        JetBrains.Rider.Model.HighlighterRegistration.CachedRegistryModel.WriteStringList(ctx, writer, value.CachedAttributesIds);
      });
    
    
    }
}
