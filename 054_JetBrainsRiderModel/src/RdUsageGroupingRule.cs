/*
 * Carries one usage-grouping rule between the two sides of an rd protocol model. Most of its
 * settings are plain values fixed at construction and sent once inside the serialized object. The
 * enabled flag is instead a reactive RdProperty<bool>, which Init binds to the lifetime so it can
 * change and be observed over the connection. Read and Write stream the seven fields in one fixed
 * order. Read rebuilds the object through the private constructor, so the property instance it
 * deserialized is kept rather than replaced by a fresh one.
 */
namespace JetBrains.Rider.Model
{
  /// <summary>
  /// Describes custom grouping logic for usages that user can enable or disable.
  /// arguments:
  /// groupingRuleName : rule identifier which might be displayed to the user,
  /// icon : a rule can have icon which will be displayed by the grouping part of UI,
  /// isSeparable : flag which says that we can move items out (like code usages) and show separately
  /// enabled : flag which says that grouping is enabled and usages should be grouped on the backend,
  /// isNavigateable : flag to say if item which represent group is navigateable,
  /// configurable : flag says that the rule should appear in tree grouping area and user can enable/disable grouping,
  /// priorityDependsOnUsages : flag that instructs client that we need to refresh grouping rules (and repeat server
  /// call to group usages) after each change.
  /// </summary>
  public class RdUsageGroupingRule : JetBrains.Platform.RdFramework.Base.RdBindableBase
  {
    /// <summary>
    /// Readonly, so the property bound in Init is the same instance that Enabled exposes and that
    /// Write emits.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    private readonly JetBrains.Platform.RdFramework.Impl.RdProperty<bool> _Enabled;

    [JetBrains.Annotations.NotNull]
    public string GroupingRuleName { get; private set; }

    [JetBrains.Annotations.CanBeNull]
    public JetBrains.Rider.Model.Icon Icon { get; private set; }

    public bool IsSeparable { get; private set; }

    /// <summary>
    /// Exposed through the IRdProperty interface, so callers can read, set and observe the flag
    /// without touching the concrete RdProperty held in _Enabled.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    public JetBrains.Platform.RdFramework.Util.IRdProperty<bool> Enabled { get { return _Enabled; } }

    public bool IsNavigateable { get; private set; }

    public bool Configurable { get; private set; }

    public bool PriorityDependsOnUsages { get; private set; }

    /// <summary>
    /// Called by Read with the RdProperty it has just deserialized, while the public constructor
    /// passes a newly built one. A null groupingRuleName or enabled throws ArgumentNullException,
    /// but icon may be null.
    /// </summary>
    private RdUsageGroupingRule(
      [JetBrains.Annotations.NotNull] string groupingRuleName,
      [JetBrains.Annotations.CanBeNull] JetBrains.Rider.Model.Icon icon,
      bool isSeparable,
      [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdProperty<bool> enabled,
      bool isNavigateable,
      bool configurable,
      bool priorityDependsOnUsages)
    {
      // The checks run before any assignment, so a failed check leaves no partly filled object.
      // The bools have no invalid values to reject.
      if (groupingRuleName == null) throw new System.ArgumentNullException("groupingRuleName");
      if (enabled == null) throw new System.ArgumentNullException("enabled");

      GroupingRuleName = groupingRuleName;
      Icon = icon;
      IsSeparable = isSeparable;
      _Enabled = enabled;
      IsNavigateable = isNavigateable;
      Configurable = configurable;
      PriorityDependsOnUsages = priorityDependsOnUsages;
      // Both constructors end here, because the public one chains to this one, so a deserialized
      // property and a new one get the same setting.
      _Enabled.OptimizeNested = true;
    }

    /// <summary>
    /// Builds a rule with its own new enabled property, whose value is read and written with the
    /// plain bool serializers from Serializers.
    /// </summary>
    public RdUsageGroupingRule(
      [JetBrains.Annotations.NotNull] string groupingRuleName,
      [JetBrains.Annotations.CanBeNull] JetBrains.Rider.Model.Icon icon,
      bool isSeparable,
      bool isNavigateable,
      bool configurable,
      bool priorityDependsOnUsages)
      : this(
        groupingRuleName,
        icon,
        isSeparable,
        new JetBrains.Platform.RdFramework.Impl.RdProperty<bool>(JetBrains.Platform.RdFramework.Impl.Serializers.ReadBool, JetBrains.Platform.RdFramework.Impl.Serializers.WriteBool),
        isNavigateable,
        configurable,
        priorityDependsOnUsages)
    {
    }

    /// <summary>
    /// Binds only _Enabled, under the name enabled, for the given lifetime. The other members are
    /// plain values with nothing to bind.
    /// </summary>
    protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
    {
      JetBrains.Platform.RdFramework.Base.RdBindableEx.BindEx(_Enabled, lifetime, this, "enabled");
    }

    /// <summary>
    /// Like Init, this covers _Enabled alone, since it is the only nested rd member.
    /// </summary>
    public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids)
    {
      JetBrains.Platform.RdFramework.Base.RdBindableEx.IdentifyEx(_Enabled, ids);
    }

    /// <summary>
    /// Prints one labelled line per field in declaration order, indented inside the type name.
    /// ToString reuses this method with a single-line printer.
    /// </summary>
    public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      printer.Println("RdUsageGroupingRule (");
      using (printer.IndentCookie())
      {
        printer.Print("groupingRuleName = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(GroupingRuleName, printer); printer.Println();
        printer.Print("icon = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Icon, printer); printer.Println();
        printer.Print("isSeparable = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(IsSeparable, printer); printer.Println();
        printer.Print("enabled = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(_Enabled, printer); printer.Println();
        printer.Print("isNavigateable = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(IsNavigateable, printer); printer.Println();
        printer.Print("configurable = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(Configurable, printer); printer.Println();
        printer.Print("priorityDependsOnUsages = "); JetBrains.Platform.RdFramework.Base.PrintableEx.PrintEx(PriorityDependsOnUsages, printer); printer.Println();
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
    /// Wraps Icon.Read so that a null icon can be carried. WriteIconNullable does the same on the
    /// writing side.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.Icon> ReadIconNullable =
    JetBrains.Platform.RdFramework.Impl.SerializersEx.NullableClass<JetBrains.Rider.Model.Icon>(JetBrains.Rider.Model.Icon.Read);
    /// <summary>
    /// Reads the fields in exactly the order Write emits them: name, icon, isSeparable, the enabled
    /// property, isNavigateable, configurable and then priorityDependsOnUsages. Changing one list
    /// without the other misaligns every later field.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<RdUsageGroupingRule> Read = new JetBrains.Platform.RdFramework.CtxReadDelegate<RdUsageGroupingRule>((ctx, reader) => 
    {
      var _groupingRuleName = reader.ReadString();
      var _icon = ReadIconNullable(ctx, reader);
      var _isSeparable = reader.ReadBool();
      // The property is read together with its own state and serializers, then handed to the
      // private constructor in place of a new one.
      var _enabled = JetBrains.Platform.RdFramework.Impl.RdProperty<bool>.Read(ctx, reader, JetBrains.Platform.RdFramework.Impl.Serializers.ReadBool, JetBrains.Platform.RdFramework.Impl.Serializers.WriteBool);
      var _isNavigateable = reader.ReadBool();
      var _configurable = reader.ReadBool();
      var _priorityDependsOnUsages = reader.ReadBool();
      return new RdUsageGroupingRule(_groupingRuleName, _icon, _isSeparable, _enabled, _isNavigateable, _configurable, _priorityDependsOnUsages);
    }

    );
    
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.Icon> WriteIconNullable = JetBrains.Platform.RdFramework.Impl.SerializersEx.NullableClass<JetBrains.Rider.Model.Icon>(JetBrains.Rider.Model.Icon.Write);
    /// <summary>
    /// Mirror of Read, field for field. Its members are dereferenced directly, so value must not be
    /// null.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<RdUsageGroupingRule> Write = new JetBrains.Platform.RdFramework.CtxWriteDelegate<RdUsageGroupingRule>((ctx, writer, value) => 
    {
      writer.Write(value.GroupingRuleName);
      WriteIconNullable(ctx, writer, value.Icon);
      writer.Write(value.IsSeparable);
      // The property's state sits in the middle of the stream, between isSeparable and
      // isNavigateable, which is exactly where Read expects it.
      JetBrains.Platform.RdFramework.Impl.RdProperty<bool>.Write(ctx, writer, value._Enabled);
      writer.Write(value.IsNavigateable);
      writer.Write(value.Configurable);
      writer.Write(value.PriorityDependsOnUsages);
    }
    );
  }
}
