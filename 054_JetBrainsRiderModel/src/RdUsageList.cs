/*
 * Holds a list of usages together with three request endpoints, forming one bindable rd model
 * object. Items is a plain list of RdUsageBase values fixed at construction. NavigateTo,
 * NavigateToGroup and UpdateItem are RdEndpoint members whose requests carry
 * RdUsageNavigationData, RdUsageGroupNavigationData and an int respectively, and whose replies are
 * RdVoid, which carries no data. Init, Identify, Print, Read and Write all walk the same four
 * members in the same order: items first, then the three endpoints. Read rebuilds the object
 * through the private constructor, so the endpoints it deserialized are kept.
 */
namespace JetBrains.Rider.Model
{
  public class RdUsageList : JetBrains.Platform.RdFramework.Base.RdBindableBase
  {
    /// <summary>
    /// Readonly, so each endpoint bound in Init is the same instance that its property exposes and
    /// that Write emits.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    private readonly JetBrains.Platform.RdFramework.Tasks.RdEndpoint<JetBrains.Rider.Model.RdUsageNavigationData, JetBrains.Platform.RdFramework.RdVoid> _NavigateTo;
    [JetBrains.Annotations.NotNull]
    private readonly JetBrains.Platform.RdFramework.Tasks.RdEndpoint<JetBrains.Rider.Model.RdUsageGroupNavigationData, JetBrains.Platform.RdFramework.RdVoid> _NavigateToGroup;
    [JetBrains.Annotations.NotNull]
    private readonly JetBrains.Platform.RdFramework.Tasks.RdEndpoint<int, JetBrains.Platform.RdFramework.RdVoid> _UpdateItem;

    [JetBrains.Annotations.NotNull]
    public System.Collections.Generic.List<JetBrains.Rider.Model.RdUsageBase> Items { get; private set; }

    /// <summary>
    /// The three getters return the fields directly, so every caller shares a single endpoint
    /// instance per member.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    public JetBrains.Platform.RdFramework.Tasks.RdEndpoint<JetBrains.Rider.Model.RdUsageNavigationData, JetBrains.Platform.RdFramework.RdVoid> NavigateTo { get { return _NavigateTo; } }

    [JetBrains.Annotations.NotNull]
    public JetBrains.Platform.RdFramework.Tasks.RdEndpoint<JetBrains.Rider.Model.RdUsageGroupNavigationData, JetBrains.Platform.RdFramework.RdVoid> NavigateToGroup { get { return _NavigateToGroup; } }

    [JetBrains.Annotations.NotNull]
    public JetBrains.Platform.RdFramework.Tasks.RdEndpoint<int, JetBrains.Platform.RdFramework.RdVoid> UpdateItem { get { return _UpdateItem; } }

    /// <summary>
    /// Called by Read with the endpoints it has deserialized. Any null argument throws
    /// ArgumentNullException, but an empty items list does not.
    /// </summary>
    private RdUsageList(
      [JetBrains.Annotations.NotNull] System.Collections.Generic.List<JetBrains.Rider.Model.RdUsageBase> items,
      [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Tasks.RdEndpoint<JetBrains.Rider.Model.RdUsageNavigationData, JetBrains.Platform.RdFramework.RdVoid> navigateTo,
      [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Tasks.RdEndpoint<JetBrains.Rider.Model.RdUsageGroupNavigationData, JetBrains.Platform.RdFramework.RdVoid> navigateToGroup,
      [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Tasks.RdEndpoint<int, JetBrains.Platform.RdFramework.RdVoid> updateItem)
    {
      if (items == null) throw new System.ArgumentNullException("items");
      if (navigateTo == null) throw new System.ArgumentNullException("navigateTo");
      if (navigateToGroup == null) throw new System.ArgumentNullException("navigateToGroup");
      if (updateItem == null) throw new System.ArgumentNullException("updateItem");

      Items = items;
      _NavigateTo = navigateTo;
      _NavigateToGroup = navigateToGroup;
      _UpdateItem = updateItem;
    }

    /// <summary>
    /// Creates the three endpoints fresh. Each gets the Read and Write delegates for its request
    /// type and the void serializers for its reply, and the int endpoint uses the plain int
    /// serializers.
    /// </summary>
    public RdUsageList([JetBrains.Annotations.NotNull] System.Collections.Generic.List<JetBrains.Rider.Model.RdUsageBase> items)
      : this(
        items,
        new JetBrains.Platform.RdFramework.Tasks.RdEndpoint<JetBrains.Rider.Model.RdUsageNavigationData, JetBrains.Platform.RdFramework.RdVoid>(JetBrains.Rider.Model.RdUsageNavigationData.Read, JetBrains.Rider.Model.RdUsageNavigationData.Write, JetBrains.Platform.RdFramework.Impl.Serializers.ReadVoid, JetBrains.Platform.RdFramework.Impl.Serializers.WriteVoid),
        new JetBrains.Platform.RdFramework.Tasks.RdEndpoint<JetBrains.Rider.Model.RdUsageGroupNavigationData, JetBrains.Platform.RdFramework.RdVoid>(JetBrains.Rider.Model.RdUsageGroupNavigationData.Read, JetBrains.Rider.Model.RdUsageGroupNavigationData.Write, JetBrains.Platform.RdFramework.Impl.Serializers.ReadVoid, JetBrains.Platform.RdFramework.Impl.Serializers.WriteVoid),
        new JetBrains.Platform.RdFramework.Tasks.RdEndpoint<int, JetBrains.Platform.RdFramework.RdVoid>(JetBrains.Platform.RdFramework.Impl.Serializers.ReadInt, JetBrains.Platform.RdFramework.Impl.Serializers.WriteInt, JetBrains.Platform.RdFramework.Impl.Serializers.ReadVoid, JetBrains.Platform.RdFramework.Impl.Serializers.WriteVoid))
    {
    }

    /// <summary>
    /// Binds all four members for the given lifetime, each under the same name that Print uses as
    /// its label.
    /// </summary>
    protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
    {
      JetBrains.Platform.RdFramework.Base.RdBindableEx.BindEx(Items, lifetime, this, "items");
      JetBrains.Platform.RdFramework.Base.RdBindableEx.BindEx(_NavigateTo, lifetime, this, "navigateTo");
      JetBrains.Platform.RdFramework.Base.RdBindableEx.BindEx(_NavigateToGroup, lifetime, this, "navigateToGroup");
      JetBrains.Platform.RdFramework.Base.RdBindableEx.BindEx(_UpdateItem, lifetime, this, "updateItem");
    }

    /// <summary>
    /// Assigns ids to the same four members that Init binds, in the same order.
    /// </summary>
    public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids)
    {
      JetBrains.Platform.RdFramework.Base.RdBindableEx.IdentifyEx(Items, ids);
      JetBrains.Platform.RdFramework.Base.RdBindableEx.IdentifyEx(_NavigateTo, ids);
      JetBrains.Platform.RdFramework.Base.RdBindableEx.IdentifyEx(_NavigateToGroup, ids);
      JetBrains.Platform.RdFramework.Base.RdBindableEx.IdentifyEx(_UpdateItem, ids);
    }

    /// <summary>
    /// The endpoints are printed through PrintEx just like the list. ToString reuses this method
    /// with a single-line printer.
    /// </summary>
    public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      printer.Println("RdUsageList (");
      using (printer.IndentCookie())
      {
        printer.Print("items = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Items, printer); printer.Println();
        printer.Print("navigateTo = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(_NavigateTo, printer); printer.Println();
        printer.Print("navigateToGroup = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(_NavigateToGroup, printer); printer.Println();
        printer.Print("updateItem = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(_UpdateItem, printer); printer.Println();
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
    /// Captures RdUsageBase.Read when the static fields initialize. WriteRdUsageBaseList below
    /// captures RdUsageBase.Write in the same way.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<System.Collections.Generic.List<JetBrains.Rider.Model.RdUsageBase>> ReadRdUsageBaseList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<JetBrains.Rider.Model.RdUsageBase>(JetBrains.Rider.Model.RdUsageBase.Read);
    /// <summary>
    /// Reads items, then navigateTo, navigateToGroup and updateItem, matching Write. Each endpoint
    /// is rebuilt with the same request and reply serializers the public constructor gives it.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<RdUsageList> Read = new JetBrains.Platform.RdFramework.CtxReadDelegate<RdUsageList>((ctx, reader) => 
    {
      var _items = ReadRdUsageBaseList(ctx, reader);
      var _navigateTo = JetBrains.Platform.RdFramework.Tasks.RdEndpoint<JetBrains.Rider.Model.RdUsageNavigationData, JetBrains.Platform.RdFramework.RdVoid>.Read(ctx, reader, JetBrains.Rider.Model.RdUsageNavigationData.Read, JetBrains.Rider.Model.RdUsageNavigationData.Write, JetBrains.Platform.RdFramework.Impl.Serializers.ReadVoid, JetBrains.Platform.RdFramework.Impl.Serializers.WriteVoid);
      var _navigateToGroup = JetBrains.Platform.RdFramework.Tasks.RdEndpoint<JetBrains.Rider.Model.RdUsageGroupNavigationData, JetBrains.Platform.RdFramework.RdVoid>.Read(ctx, reader, JetBrains.Rider.Model.RdUsageGroupNavigationData.Read, JetBrains.Rider.Model.RdUsageGroupNavigationData.Write, JetBrains.Platform.RdFramework.Impl.Serializers.ReadVoid, JetBrains.Platform.RdFramework.Impl.Serializers.WriteVoid);
      var _updateItem = JetBrains.Platform.RdFramework.Tasks.RdEndpoint<int, JetBrains.Platform.RdFramework.RdVoid>.Read(ctx, reader, JetBrains.Platform.RdFramework.Impl.Serializers.ReadInt, JetBrains.Platform.RdFramework.Impl.Serializers.WriteInt, JetBrains.Platform.RdFramework.Impl.Serializers.ReadVoid, JetBrains.Platform.RdFramework.Impl.Serializers.WriteVoid);
      return new RdUsageList(_items, _navigateTo, _navigateToGroup, _updateItem);
    }

    );
    
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<System.Collections.Generic.List<JetBrains.Rider.Model.RdUsageBase>> WriteRdUsageBaseList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<JetBrains.Rider.Model.RdUsageBase>(JetBrains.Rider.Model.RdUsageBase.Write);
    /// <summary>
    /// Writes the list and then the state of each endpoint, in the order Read expects. Its members
    /// are read directly, so value must not be null.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<RdUsageList> Write = new JetBrains.Platform.RdFramework.CtxWriteDelegate<RdUsageList>((ctx, writer, value) => 
    {
      WriteRdUsageBaseList(ctx, writer, value.Items);
      JetBrains.Platform.RdFramework.Tasks.RdEndpoint<JetBrains.Rider.Model.RdUsageNavigationData, JetBrains.Platform.RdFramework.RdVoid>.Write(ctx, writer, value._NavigateTo);
      JetBrains.Platform.RdFramework.Tasks.RdEndpoint<JetBrains.Rider.Model.RdUsageGroupNavigationData, JetBrains.Platform.RdFramework.RdVoid>.Write(ctx, writer, value._NavigateToGroup);
      JetBrains.Platform.RdFramework.Tasks.RdEndpoint<int, JetBrains.Platform.RdFramework.RdVoid>.Write(ctx, writer, value._UpdateItem);
    }
    );
  }
}
