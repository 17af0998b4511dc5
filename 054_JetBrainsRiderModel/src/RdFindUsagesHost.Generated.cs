/*
 * Describes a bindable model for find-usages results: a signal carrying RdHighlights, a map of
 * RdFindUsagesSession values keyed by integer, and a property holding a list of usage grouping
 * rules. As in the file template model, the public constructor and Read both reach the private
 * constructor, which rejects null members. Init binds and Identify identifies the members in the
 * order highlights, sessions, groupingRules. Read and Write serialize them in that same order, and
 * Print and ToString render them for diagnostics.
 */
namespace JetBrains.Rider.Model
{
  public class RdFindUsagesHost : JetBrains.Platform.RdFramework.Base.RdBindableBase
  {
    /// <summary>
    /// Signal of RdHighlights values, given RdHighlights.Read and Write for its payload.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    private readonly JetBrains.Platform.RdFramework.Impl.RdSignal<JetBrains.Rider.Model.RdHighlights> _Highlights;
    /// <summary>
    /// Sessions keyed by Int32. Unlike the file template map, this map does not get OptimizeNested
    /// set.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    private readonly JetBrains.Platform.RdFramework.Impl.RdMap<System.Int32, JetBrains.Rider.Model.RdFindUsagesSession> _Sessions;
    /// <summary>
    /// Holds an RdUsageGroupingRuleList, serialized with that type's Read and Write.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    private readonly JetBrains.Platform.RdFramework.Impl.RdProperty<JetBrains.Rider.Model.RdUsageGroupingRuleList> _GroupingRules;
    
    /// <summary>
    /// Exposed as ISource rather than the concrete RdSignal, so users of this property get only the
    /// source interface.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    public JetBrains.Platform.RdFramework.Util.ISource<JetBrains.Rider.Model.RdHighlights> Highlights
    {
      get
      {
        return _Highlights;
      }
    }
    [JetBrains.Annotations.NotNull]
    public JetBrains.Platform.RdFramework.Util.IViewableMap<System.Int32, JetBrains.Rider.Model.RdFindUsagesSession> Sessions
    {
      get
      {
        return _Sessions;
      }
    }
    /// <summary>
    /// Exposed as the IRdProperty interface instead of the concrete RdProperty.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    public JetBrains.Platform.RdFramework.Util.IRdProperty<JetBrains.Rider.Model.RdUsageGroupingRuleList> GroupingRules
    {
      get
      {
        return _GroupingRules;
      }
    }
    
    /// <summary>
    /// Private, so every instance comes from the public constructor or from Read. It only checks
    /// for null and stores the members.
    /// </summary>
    private RdFindUsagesHost([JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdSignal<JetBrains.Rider.Model.RdHighlights> highlights, [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdMap<System.Int32, JetBrains.Rider.Model.RdFindUsagesSession> sessions, [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdProperty<JetBrains.Rider.Model.RdUsageGroupingRuleList> groupingRules
    ) : base()
    {
      if (highlights == null)
        throw new System.ArgumentNullException("highlights");
      if (sessions == null)
        throw new System.ArgumentNullException("sessions");
      if (groupingRules == null)
        throw new System.ArgumentNullException("groupingRules");
      
      _Highlights = highlights;
      _Sessions = sessions;
      _GroupingRules = groupingRules;
    }
    /// <summary>
    /// Creates empty members with serializers for RdHighlights, Int32 keys, RdFindUsagesSession
    /// values and RdUsageGroupingRuleList.
    /// </summary>
    public RdFindUsagesHost() : this(
      new JetBrains.Platform.RdFramework.Impl.RdSignal<JetBrains.Rider.Model.RdHighlights>(JetBrains.Rider.Model.RdHighlights.Read, JetBrains.Rider.Model.RdHighlights.Write),
      new JetBrains.Platform.RdFramework.Impl.RdMap<System.Int32, JetBrains.Rider.Model.RdFindUsagesSession>(JetBrains.Platform.RdFramework.Impl.Serializers.ReadInt, JetBrains.Platform.RdFramework.Impl.Serializers.WriteInt, JetBrains.Rider.Model.RdFindUsagesSession.Read, JetBrains.Rider.Model.RdFindUsagesSession.Write),
      new JetBrains.Platform.RdFramework.Impl.RdProperty<JetBrains.Rider.Model.RdUsageGroupingRuleList>(JetBrains.Rider.Model.RdUsageGroupingRuleList.Read, JetBrains.Rider.Model.RdUsageGroupingRuleList.Write)
    ) {}
    
    /// <summary>
    /// The name strings passed here match the labels Print uses for the same members.
    /// </summary>
    protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
    {
      JetBrains.Platform.RdFramework.Base.RdBindableEx.BindEx(_Highlights, lifetime, this, "highlights");
      JetBrains.Platform.RdFramework.Base.RdBindableEx.BindEx(_Sessions, lifetime, this, "sessions");
      JetBrains.Platform.RdFramework.Base.RdBindableEx.BindEx(_GroupingRules, lifetime, this, "groupingRules");
    }
    
    public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids)
    {
      JetBrains.Platform.RdFramework.Base.RdBindableEx.IdentifyEx(_Highlights, ids);
      JetBrains.Platform.RdFramework.Base.RdBindableEx.IdentifyEx(_Sessions, ids);
      JetBrains.Platform.RdFramework.Base.RdBindableEx.IdentifyEx(_GroupingRules, ids);
    }
    
    /// <summary>
    /// Prints each member under its name on an indented line between the opening and closing
    /// parentheses.
    /// </summary>
    public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      printer.Println("RdFindUsagesHost (");
      using (printer.IndentCookie())
      {
        printer.Print("highlights = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(_Highlights, printer); printer.Println();
        printer.Print("sessions = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(_Sessions, printer); printer.Println();
        printer.Print("groupingRules = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(_GroupingRules, printer); printer.Println();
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
    /// The member order here must match Write: signal, then map, then property.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.RdFindUsagesHost> Read = (ctx, reader) => 
    {
      var _Highlights = JetBrains.Platform.RdFramework.Impl.RdSignal<JetBrains.Rider.Model.RdHighlights>.Read(ctx, reader, JetBrains.Rider.Model.RdHighlights.Read, JetBrains.Rider.Model.RdHighlights.Write);
      var _Sessions = JetBrains.Platform.RdFramework.Impl.RdMap<System.Int32, JetBrains.Rider.Model.RdFindUsagesSession>.Read(ctx, reader, JetBrains.Platform.RdFramework.Impl.Serializers.ReadInt, JetBrains.Platform.RdFramework.Impl.Serializers.WriteInt, JetBrains.Rider.Model.RdFindUsagesSession.Read, JetBrains.Rider.Model.RdFindUsagesSession.Write);
      var _GroupingRules = JetBrains.Platform.RdFramework.Impl.RdProperty<JetBrains.Rider.Model.RdUsageGroupingRuleList>.Read(ctx, reader, JetBrains.Rider.Model.RdUsageGroupingRuleList.Read, JetBrains.Rider.Model.RdUsageGroupingRuleList.Write);
      return new JetBrains.Rider.Model.RdFindUsagesHost(_Highlights, _Sessions, _GroupingRules);
    };
    
    /// <summary>
    /// Serializes the members in the order Read reads them back.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.RdFindUsagesHost> Write = (ctx, writer, value) => 
    {
      JetBrains.Platform.RdFramework.Impl.RdSignal<JetBrains.Rider.Model.RdHighlights>.Write(ctx, writer, value._Highlights);
      JetBrains.Platform.RdFramework.Impl.RdMap<System.Int32, JetBrains.Rider.Model.RdFindUsagesSession>.Write(ctx, writer, value._Sessions);
      JetBrains.Platform.RdFramework.Impl.RdProperty<JetBrains.Rider.Model.RdUsageGroupingRuleList>.Write(ctx, writer, value._GroupingRules);
    };
  }
}
