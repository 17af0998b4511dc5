/*
 * Pairs a fixed list of signature items and a starting ParameterInfoContext with a reactive
 * context property that can change after the model is bound. The public constructor creates a
 * fresh property wired to ParameterInfoContext's serializers. Read instead uses the private
 * constructor to adopt a property that was itself deserialized. Binding the model runs Init, which
 * binds the property under the name "context", and Identify passes identities on to it. Items and
 * InitialContext travel only as plain values in Write and Read.
 */
using JetBrains.Annotations;

namespace JetBrains.Rider.Model
{
  public  class ParameterInfoModel : JetBrains.Platform.RdFramework.Base.RdBindableBase
  {
    /// <summary>
    /// The backing property is kept as the concrete type so Write can serialize it and Init and
    /// Identify can bind it; callers reach it only through Context.
    /// </summary>
    [NotNull] private readonly JetBrains.Platform.RdFramework.Impl.RdProperty<JetBrains.Rider.Model.ParameterInfoContext> _Context;
    
    /// <summary>
    /// Each call creates a new RdProperty, so two models built this way never share context state.
    /// </summary>
    public ParameterInfoModel([NotNull] System.Collections.Generic.List<JetBrains.Rider.Model.SignatureItem> items, [NotNull] JetBrains.Rider.Model.ParameterInfoContext initialContext) : this(items, initialContext, new JetBrains.Platform.RdFramework.Impl.RdProperty<JetBrains.Rider.Model.ParameterInfoContext>(JetBrains.Rider.Model.ParameterInfoContext.Read, JetBrains.Rider.Model.ParameterInfoContext.Write)) {}
    /// <summary>
    /// Both creation paths end here, so OptimizeNested is set on a property read from the stream
    /// exactly as on a freshly created one.
    /// </summary>
    private ParameterInfoModel([NotNull] System.Collections.Generic.List<JetBrains.Rider.Model.SignatureItem> items, [NotNull] JetBrains.Rider.Model.ParameterInfoContext initialContext, [NotNull] JetBrains.Platform.RdFramework.Impl.RdProperty<JetBrains.Rider.Model.ParameterInfoContext> context)
    {
      if (items == null) throw new System.ArgumentNullException("items");
      if (initialContext == null) throw new System.ArgumentNullException("initialContext");
      if (context == null) throw new System.ArgumentNullException("context");
      Items = items;
      InitialContext = initialContext;
      _Context = context;
      context.OptimizeNested = true;
    }
    
    [NotNull]
    public System.Collections.Generic.List<JetBrains.Rider.Model.SignatureItem> Items {get; private set;}
    [NotNull]
    public JetBrains.Rider.Model.ParameterInfoContext InitialContext {get; private set;}
    [NotNull]
    public JetBrains.Platform.RdFramework.Util.IRdProperty<JetBrains.Rider.Model.ParameterInfoContext> Context {get {return _Context;}}
    
    /// <summary>
    /// Binds the context property to the model's lifetime under the key "context", the same word
    /// the Print label uses.
    /// </summary>
    protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
    {
      _Context.BindEx(lifetime, this, "context");
    }
    
    /// <summary>
    /// The context property is the only reactive member, so it is the only one that receives
    /// identities.
    /// </summary>
    public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids)
    {
      _Context.IdentifyEx(ids);
    }
    
    public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      printer.Println("ParameterInfoModel (");
      using (printer.IndentCookie()) 
      {
        printer.Print("items = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Items, printer); printer.Println();
        printer.Print("initialContext = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(InitialContext, printer); printer.Println();
        printer.Print("context = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(_Context, printer); printer.Println();
      }
      printer.Print(")");
    }
    //toString
    public override System.String ToString()
    {
      JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
    /// <summary>
    /// List codec shared by Read and Write, so that each SignatureItem goes through its own
    /// serializer.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<System.Collections.Generic.List<JetBrains.Rider.Model.SignatureItem>> ReadSignatureItemList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<JetBrains.Rider.Model.SignatureItem>(JetBrains.Rider.Model.SignatureItem.Read ); 
    /// <summary>
    /// Field order is items, initial context, then the property, and Write below emits them in the
    /// same order. The property is given ParameterInfoContext's serializers, as in the public
    /// constructor.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.ParameterInfoModel> Read = new JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.ParameterInfoModel>((ctx, reader) => 
    {
      System.Collections.Generic.List<JetBrains.Rider.Model.SignatureItem> items = ReadSignatureItemList(ctx, reader);
      JetBrains.Rider.Model.ParameterInfoContext initialContext = Model.ParameterInfoContext.Read(ctx, reader);
      JetBrains.Platform.RdFramework.Impl.RdProperty<JetBrains.Rider.Model.ParameterInfoContext> context = JetBrains.Platform.RdFramework.Impl.RdProperty<JetBrains.Rider.Model.ParameterInfoContext>.Read(ctx, reader, JetBrains.Rider.Model.ParameterInfoContext.Read, JetBrains.Rider.Model.ParameterInfoContext.Write);
      return new JetBrains.Rider.Model.ParameterInfoModel(items, initialContext, context);
    }
    );
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<System.Collections.Generic.List<JetBrains.Rider.Model.SignatureItem>> WriteSignatureItemList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<JetBrains.Rider.Model.SignatureItem>(JetBrains.Rider.Model.SignatureItem.Write ); 
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.ParameterInfoModel> Write = new JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.ParameterInfoModel>((ctx, writer, value) => 
    {
      WriteSignatureItemList(ctx, writer, value.Items);
      Model.ParameterInfoContext.Write(ctx, writer, value.InitialContext);
      // Serializes through RdProperty.Write, the counterpart of the RdProperty.Read call in Read.
      Platform.RdFramework.Impl.RdProperty<JetBrains.Rider.Model.ParameterInfoContext>.Write(ctx, writer, value._Context);
    }
    );
  }
}
