/*
 * Describes a usage entry with an index, text, an access type, a reactive validity flag, an
 * optional icon and a list of groups. The abstract base holds these shared members, and its
 * serializers pass the work to Polymorphic rather than naming a concrete class. RdMergeableUsage
 * adds a reactive position, and its Read and Write lay out every field, starting with the
 * position. Its Init binds and its Identify numbers the position, access type, validity flag and
 * groups, in one order, while index, text and icon are not bound.
 */
#pragma warning disable 1591
using JetBrains.Platform.RdFramework.Base;

namespace JetBrains.Rider.Model
{
  public abstract class RdUsageBase : JetBrains.Platform.RdFramework.Base.RdBindableBase
  {
		/// <summary>
		/// Protected so that subclasses can bind and serialize the property directly. Public
		/// callers see it only as IRdProperty through IsValid.
		/// </summary>
		[JetBrains.Annotations.NotNull] protected readonly JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean> _IsValid;
		
		public int Index { get; private set; }
		[JetBrains.Annotations.NotNull] public string Text { get; private set; }
		/// <summary>
		/// Marked NotNull and checked in the constructor. RdMergeableUsage binds and identifies it
		/// as a member rather than treating it as a plain value.
		/// </summary>
		[JetBrains.Annotations.NotNull] public JetBrains.Rider.Model.RdUsageAccessType AccessType { get; private set; }
		[JetBrains.Annotations.NotNull] public JetBrains.Platform.RdFramework.Util.IRdProperty<System.Boolean> IsValid { get { return _IsValid; } }
		[JetBrains.Annotations.CanBeNull] public JetBrains.Rider.Model.Icon Icon { get; private set; }
		/// <summary>
		/// Stored by reference as passed. RdMergeableUsage also hands this list to BindEx and
		/// IdentifyEx.
		/// </summary>
		[JetBrains.Annotations.NotNull] public System.Collections.Generic.List<JetBrains.Rider.Model.RdUsageGroup> Groups { get; private set; }
		
		/// <summary>
		/// Protected, so only subclasses can create instances. Icon is the only reference argument
		/// left unchecked, which matches its CanBeNull mark.
		/// </summary>
		protected RdUsageBase(int index, [JetBrains.Annotations.NotNull] string text, [JetBrains.Annotations.NotNull] JetBrains.Rider.Model.RdUsageAccessType accessType, [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean> isValid, [JetBrains.Annotations.CanBeNull] JetBrains.Rider.Model.Icon icon, [JetBrains.Annotations.NotNull] System.Collections.Generic.List<JetBrains.Rider.Model.RdUsageGroup> groups)
		{
			if (text == null) throw new System.ArgumentNullException("text");
			if (accessType == null) throw new System.ArgumentNullException("accessType");
			if (isValid == null) throw new System.ArgumentNullException("isValid");
			if (groups == null) throw new System.ArgumentNullException("groups");
			
			Index = index;
			Text = text;
			AccessType = accessType;
			_IsValid = isValid;
			Icon = icon;
			Groups = groups;
			
			// Set in the base constructor so that it applies to the validity property whichever
			// subclass constructor path supplied it, whether newly made or read from the stream.
			isValid.OptimizeNested = true;
		}

    /// <summary>
    /// The base has no field layout of its own, so reading and writing pass through Polymorphic.
    /// The field order lives in subclass serializers such as RdMergeableUsage.Read and Write.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<RdUsageBase> Read = (ctx, reader) => (JetBrains.Platform.RdFramework.Impl.Polymorphic<JetBrains.Rider.Model.RdUsageBase>.Read(ctx, reader));    
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<RdUsageBase> Write = (ctx, writer, value) => JetBrains.Platform.RdFramework.Impl.Polymorphic<JetBrains.Rider.Model.RdUsageBase>.Write(ctx, writer, value);
  }
  

  public class RdMergeableUsage : JetBrains.Rider.Model.RdUsageBase
  {
		/// <summary>
		/// Reactive position added on top of the base members. It is readonly, so Init, Identify
		/// and Write all see the instance that Read or the public constructor supplied.
		/// </summary>
		[JetBrains.Annotations.NotNull] private readonly JetBrains.Platform.RdFramework.Impl.RdProperty<JetBrains.Rider.Model.RdUsagePosition> _Position;
		
		[JetBrains.Annotations.NotNull] public JetBrains.Platform.RdFramework.Util.IRdProperty<JetBrains.Rider.Model.RdUsagePosition> Position { get { return _Position; } }
		
		/// <summary>
		/// Private and used by Read to wrap property instances already decoded from the stream. It
		/// checks position itself and leaves the other checks to the base constructor.
		/// </summary>
		private RdMergeableUsage([JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdProperty<JetBrains.Rider.Model.RdUsagePosition> position, int index, [JetBrains.Annotations.NotNull] string text, [JetBrains.Annotations.NotNull] JetBrains.Rider.Model.RdUsageAccessType accessType, [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean> isValid, [JetBrains.Annotations.CanBeNull] JetBrains.Rider.Model.Icon icon, [JetBrains.Annotations.NotNull] System.Collections.Generic.List<JetBrains.Rider.Model.RdUsageGroup> groups) : base(index, text, accessType, isValid, icon, groups)
		{
			if (position == null) throw new System.ArgumentNullException("position");
			_Position = position;
		}
		
		/// <summary>
		/// Creates fresh position and validity properties, with the same serializers that Read
		/// passes to RdProperty.Read, then chains to the private constructor. Callers of this
		/// constructor never supply reactive members themselves.
		/// </summary>
		public RdMergeableUsage(int index, [JetBrains.Annotations.NotNull] string text, [JetBrains.Annotations.NotNull] JetBrains.Rider.Model.RdUsageAccessType accessType, [JetBrains.Annotations.CanBeNull] JetBrains.Rider.Model.Icon icon, [JetBrains.Annotations.NotNull] System.Collections.Generic.List<JetBrains.Rider.Model.RdUsageGroup> groups) : this(new JetBrains.Platform.RdFramework.Impl.RdProperty<JetBrains.Rider.Model.RdUsagePosition>(JetBrains.Rider.Model.RdUsagePosition.Read, JetBrains.Rider.Model.RdUsagePosition.Write), index, text, accessType, new JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean>(JetBrains.Platform.RdFramework.Impl.Serializers.ReadBool, JetBrains.Platform.RdFramework.Impl.Serializers.WriteBool), icon, groups)
		{
		}
    
    /// <summary>
    /// Binds position, accessType, isValid and groups under their names, with this object as parent
    /// and the given lifetime. Index, text and icon are not bound.
    /// </summary>
    protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
    {
      JetBrains.Platform.RdFramework.Base.RdBindableEx.BindEx(_Position, lifetime, this, "position");
      JetBrains.Platform.RdFramework.Base.RdBindableEx.BindEx(AccessType, lifetime, this, "accessType");
      JetBrains.Platform.RdFramework.Base.RdBindableEx.BindEx(_IsValid, lifetime, this, "isValid");
      JetBrains.Platform.RdFramework.Base.RdBindableEx.BindEx(Groups, lifetime, this, "groups");
    }
    
    public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids)
    {
      // Handles the same four members in the same order as Init, so every bound member also gets
      // an id.
      JetBrains.Platform.RdFramework.Base.RdBindableEx.IdentifyEx(_Position, ids);
      JetBrains.Platform.RdFramework.Base.RdBindableEx.IdentifyEx(AccessType, ids);
      JetBrains.Platform.RdFramework.Base.RdBindableEx.IdentifyEx(_IsValid, ids);
      JetBrains.Platform.RdFramework.Base.RdBindableEx.IdentifyEx(Groups, ids);
    }
    
		public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
		{
			// Prints every field, base ones included, in the same order that Write uses, so the
			// printed form mirrors the stream layout.
			printer.Println("RdMergeableUsage (");
			using (printer.IndentCookie())
			{
				printer.Print("position = "); _Position.PrintEx(printer); printer.Println();
				printer.Print("index = "); Index.PrintEx(printer); printer.Println();
				printer.Print("text = "); Text.PrintEx(printer); printer.Println();
				printer.Print("accessType = "); AccessType.PrintEx(printer); printer.Println();
				printer.Print("isValid = "); _IsValid.PrintEx(printer); printer.Println();
				printer.Print("icon = "); Icon.PrintEx(printer); printer.Println();
				printer.Print("groups = "); Groups.PrintEx(printer); printer.Println();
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
    /// Icon may be null, so its codec is wrapped in NullableClass. The list codec applies
    /// RdUsageGroup.Read to each element.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<JetBrains.Rider.Model.Icon> ReadIconNullable = JetBrains.Platform.RdFramework.Impl.SerializersEx.NullableClass<JetBrains.Rider.Model.Icon>(JetBrains.Rider.Model.Icon.Read);
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<System.Collections.Generic.List<JetBrains.Rider.Model.RdUsageGroup>> ReadRdUsageGroupList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<JetBrains.Rider.Model.RdUsageGroup>(JetBrains.Rider.Model.RdUsageGroup.Read);
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<RdMergeableUsage> Read = (ctx, reader) =>
    {
      // The field order position, index, text, accessType, isValid, icon, groups must match Write.
      // For example, a usage with index 4 and no icon is read as: the position property, the int
      // 4, the text, the access type, the validity property, the null form of the icon and then
      // the group list.
      var position = JetBrains.Platform.RdFramework.Impl.RdProperty<JetBrains.Rider.Model.RdUsagePosition>.Read(ctx, reader, JetBrains.Rider.Model.RdUsagePosition.Read, JetBrains.Rider.Model.RdUsagePosition.Write);
      var index = reader.ReadInt();
      var text = reader.ReadString();
      var accessType = (JetBrains.Rider.Model.RdUsageAccessType.Read(ctx, reader));
      var isValid = JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean>.Read(ctx, reader, JetBrains.Platform.RdFramework.Impl.Serializers.ReadBool, JetBrains.Platform.RdFramework.Impl.Serializers.WriteBool);
      var icon = (JetBrains.Rider.Model.RdMergeableUsage.ReadIconNullable(ctx, reader));
      var groups = (JetBrains.Rider.Model.RdMergeableUsage.ReadRdUsageGroupList(ctx, reader));
      // Goes through the private constructor so that the decoded property objects are kept rather
      // than replaced by fresh ones.
      return new RdMergeableUsage(position, index, text, accessType, isValid, icon, groups);
    };
    
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<JetBrains.Rider.Model.Icon> WriteIconNullable = JetBrains.Platform.RdFramework.Impl.SerializersEx.NullableClass<JetBrains.Rider.Model.Icon>(JetBrains.Rider.Model.Icon.Write);
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<System.Collections.Generic.List<JetBrains.Rider.Model.RdUsageGroup>> WriteRdUsageGroupList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<JetBrains.Rider.Model.RdUsageGroup>(JetBrains.Rider.Model.RdUsageGroup.Write);
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<RdMergeableUsage> Write = (ctx, writer, value) =>
    {
      // Properties are written through RdProperty.Write rather than as raw values, because Read
      // restores them with RdProperty.Read.
      JetBrains.Platform.RdFramework.Impl.RdProperty<JetBrains.Rider.Model.RdUsagePosition>.Write(ctx, writer, value._Position);
      writer.Write(value.Index);
      writer.Write(value.Text);
      JetBrains.Rider.Model.RdUsageAccessType.Write(ctx, writer, value.AccessType);
      JetBrains.Platform.RdFramework.Impl.RdProperty<System.Boolean>.Write(ctx, writer, value._IsValid);
      // A null icon goes through the nullable wrapper, which pairs with ReadIconNullable in Read.
      JetBrains.Rider.Model.RdMergeableUsage.WriteIconNullable(ctx, writer, value.Icon);
      JetBrains.Rider.Model.RdMergeableUsage.WriteRdUsageGroupList(ctx, writer, value.Groups);
    };
  }
}
#pragma warning restore 1591
