/*
 * Defines data models for the rd protocol. Each type has static Read and Write delegates that
 * handle its fields in one fixed order, so a reader takes in exactly what the matching writer
 * produced. GotoSearchSession and GutterMarkActionActivator derive from RdBindableBase and hold
 * RdSignal members. Their Init binds those members under a lifetime and their Identify passes
 * identities to them. GutterMarkHighlighterModel, HighlighterIdList and HighlighterList are
 * compared by content, with Equals and GetHashCode covering every field and every list element in
 * order. Every type prints itself through a PrettyPrinter, and ToString runs that Print on a
 * SingleLinePrettyPrinter.
 */
using System.Linq;
using JetBrains.Platform.RdFramework.Base;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// Pairs a GotoInput with a signal that carries GotoResultList values; the signal is held as a
  /// concrete RdSignal internally but offered to callers only as an ISource.
  /// </summary>
  public class GotoSearchSession : JetBrains.Platform.RdFramework.Base.RdBindableBase
  {
    //companion
    
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<GotoSearchSession> Read = (ctx, reader) => 
    {
      // The read order must mirror Write below: the input first, then the signal. The signal is
      // read with the GotoResultList serializers so the values it carries can be encoded and
      // decoded later.
      var input = GotoInput.Read(ctx, reader);
      var getItemsTask = JetBrains.Platform.RdFramework.Impl.RdSignal<GotoResultList>.Read(ctx, reader, GotoResultList.Read, GotoResultList.Write);
      // A deserialized session goes through the private constructor, so it gets the same null
      // checks and the same Async setting as one built locally.
      return new GotoSearchSession(input, getItemsTask);
    };
    
    /// <summary>
    /// Writes the two members in the same order Read consumes them; swapping the two lines would
    /// make Read misinterpret the stream.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<GotoSearchSession> Write = (ctx, writer, value) => 
    {
      GotoInput.Write(ctx, writer, value.Input);
      JetBrains.Platform.RdFramework.Impl.RdSignal<GotoResultList>.Write(ctx, writer, value._GetItemsTask);
    };
    
    //fields
    [JetBrains.Annotations.NotNull]
    public GotoInput Input { get; private set; }
    
    /// <summary>
    /// Kept as the full RdSignal because Write, Init and Identify need the concrete signal, while
    /// the public view below is narrower.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    private readonly JetBrains.Platform.RdFramework.Impl.RdSignal<GotoResultList> _GetItemsTask;
    
    /// <summary>
    /// Exposes the signal only as an ISource, the interface it implements for observing the values
    /// it carries.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    public JetBrains.Platform.RdFramework.Util.ISource<GotoResultList> GetItemsTask => _GetItemsTask;
    //constructor
    private GotoSearchSession([JetBrains.Annotations.NotNull] GotoInput input, [JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdSignal<GotoResultList> getItemsTask)
    {
      // Both members are required; a null here throws before any field is assigned, so no
      // half-built session exists.
      if (input == null) throw new System.ArgumentNullException("input");
      if (getItemsTask == null) throw new System.ArgumentNullException("getItemsTask");
      Input = input;
      _GetItemsTask = getItemsTask;
      // Setting Async here covers both construction paths, the deserialized one and the public
      // constructor.
      if (getItemsTask != null) getItemsTask.Async = true;
    }
    /// <summary>
    /// Builds a fresh signal with the GotoResultList serializers. Init still has to bind it under a
    /// lifetime through RdBindableBase.
    /// </summary>
    public GotoSearchSession([JetBrains.Annotations.NotNull] GotoInput input) : this(input, new JetBrains.Platform.RdFramework.Impl.RdSignal<GotoResultList>(GotoResultList.Read, GotoResultList.Write)
    )
    {}
    
    
    /// <summary>
    /// Binds each member under this object with a fixed name, Input first and then the signal. The
    /// names given here label each child in this object's tree.
    /// </summary>
    protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
    {
      (Input).BindEx(lifetime, this, @"input");
      (_GetItemsTask).BindEx(lifetime, this, @"getItemsTask");
    }
    
    /// <summary>
    /// Passes the identity provider to the children in the same order Init binds them.
    /// </summary>
    public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids)
    {
      (Input).IdentifyEx(ids);
      (_GetItemsTask).IdentifyEx(ids);
    }
    
    //pretty print
    public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      printer.Println("GotoSearchSession (");
      // The cookie is disposed at the end of the using block, which restores the indentation
      // before the closing parenthesis is printed.
      using (printer.IndentCookie())
      {
        printer.Print("input = "); ((object)Input).PrintEx(printer); printer.Println();
        printer.Print("getItemsTask = "); ((object)_GetItemsTask).PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    public override string ToString()
    {
      // Reuses Print with a single-line printer, so ToString and Print cannot drift apart in which
      // fields they show.
      var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
  }
  /// <summary>
  /// Wraps one signal of RdGutterExecutionRequest values and exposes it only as an ISink, the
  /// interface callers use to fire it.
  /// </summary>
  public class GutterMarkActionActivator : JetBrains.Platform.RdFramework.Base.RdBindableBase
  {
    //companion
    
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<GutterMarkActionActivator> Read = (ctx, reader) => 
    {
      // The signal is the only member, so it is the whole payload of Read and Write.
      var leftClick = JetBrains.Platform.RdFramework.Impl.RdSignal<RdGutterExecutionRequest>.Read(ctx, reader, RdGutterExecutionRequest.Read, RdGutterExecutionRequest.Write);
      return new GutterMarkActionActivator(leftClick);
    };
    
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<GutterMarkActionActivator> Write = (ctx, writer, value) => 
    {
      JetBrains.Platform.RdFramework.Impl.RdSignal<RdGutterExecutionRequest>.Write(ctx, writer, value._LeftClick);
    };
    
    //fields
    [JetBrains.Annotations.NotNull]
    private readonly JetBrains.Platform.RdFramework.Impl.RdSignal<RdGutterExecutionRequest> _LeftClick;
    
    /// <summary>
    /// Callers fire requests through this ISink view. Serialization, binding and identity use the
    /// private field.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    public JetBrains.Platform.RdFramework.Util.ISink<RdGutterExecutionRequest> LeftClick => _LeftClick;
    //constructor
    private GutterMarkActionActivator([JetBrains.Annotations.NotNull] JetBrains.Platform.RdFramework.Impl.RdSignal<RdGutterExecutionRequest> leftClick)
    {
      // Rejects a null signal so Init, Identify and Write can use the field without checks.
      if (leftClick == null) throw new System.ArgumentNullException("leftClick");
      _LeftClick = leftClick;
    }
    /// <summary>
    /// Creates an unbound signal with the RdGutterExecutionRequest serializers for locally built
    /// instances.
    /// </summary>
    public GutterMarkActionActivator() : this(new JetBrains.Platform.RdFramework.Impl.RdSignal<RdGutterExecutionRequest>(RdGutterExecutionRequest.Read, RdGutterExecutionRequest.Write)
    )
    {}
    
    
    /// <summary>
    /// Binds the signal under this object with the name "leftClick".
    /// </summary>
    protected override void Init(JetBrains.Lifetimes.Lifetime lifetime)
    {
      (_LeftClick).BindEx(lifetime, this, @"leftClick");
    }
    
    /// <summary>
    /// Passes the identity provider on to the signal.
    /// </summary>
    public override void Identify(JetBrains.Platform.RdFramework.IIdentities ids)
    {
      (_LeftClick).IdentifyEx(ids);
    }
    
    //pretty print
    public override void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      printer.Println("GutterMarkActionActivator (");
      using (printer.IndentCookie())
      {
        printer.Print("leftClick = "); ((object)_LeftClick).PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    public override string ToString()
    {
      var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
  }
  /// <summary>
  /// <p>Highlighter that is shown in gutter</p>
  /// </summary>
  public class GutterMarkHighlighterModel : HighlighterModel
  {
    //companion
    
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<System.Collections.Generic.List<long>> ReadLongList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<long>(JetBrains.Platform.RdFramework.Impl.Serializers.ReadLong);
    
    /// <summary>
    /// Wraps the plain string reader in NullableClass so Tooltip and TextToHighlight may be null on
    /// the wire; WriteStringNullable below is the matching writer.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<string> ReadStringNullable = JetBrains.Platform.RdFramework.Impl.SerializersEx.NullableClass<string>(JetBrains.Platform.RdFramework.Impl.Serializers.ReadString);
    
    /// <summary>
    /// Reads this class's four fields first, icon, priority, tooltip and isNavigatable, then the
    /// eight values passed on to the base constructor. The stream has no field tags, so Write must
    /// keep exactly this order. For example, swapping start and end in one of them would silently
    /// swap the range rather than fail.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<GutterMarkHighlighterModel> Read = (ctx, reader) => 
    {
      var icon = JetBrains.Rider.Model.Icon.Read(ctx, reader);
      var priority = ReadLongList(ctx, reader);
      var tooltip = ReadStringNullable(ctx, reader);
      // Primitives are read straight from the reader with no wrapper: isNavigatable and
      // isExactRange are bools, and layer, id, registryKey, start and end are ints.
      var isNavigatable = reader.ReadBool();
      var layer = reader.ReadInt();
      var isExactRange = reader.ReadBool();
      var documentVersion = JetBrains.Rider.Model.DocumentVersion.Read(ctx, reader);
      var textToHighlight = ReadStringNullable(ctx, reader);
      var id = reader.ReadInt();
      var registryKey = reader.ReadInt();
      var start = reader.ReadInt();
      var end = reader.ReadInt();
      // The last eight arguments are forwarded to the HighlighterModel base constructor. Only the
      // first four are stored by this class.
      return new GutterMarkHighlighterModel(icon, priority, tooltip, isNavigatable, layer, isExactRange, documentVersion, textToHighlight, id, registryKey, start, end);
    };
    
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<System.Collections.Generic.List<long>> WriteLongList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<long>(JetBrains.Platform.RdFramework.Impl.Serializers.WriteLong);
    
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<string> WriteStringNullable = JetBrains.Platform.RdFramework.Impl.SerializersEx.NullableClass<string>(JetBrains.Platform.RdFramework.Impl.Serializers.WriteString);
    
    /// <summary>
    /// Mirrors Read field for field, reading the inherited values such as Layer, Start and End from
    /// the base class properties.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<GutterMarkHighlighterModel> Write = (ctx, writer, value) => 
    {
      JetBrains.Rider.Model.Icon.Write(ctx, writer, value.Icon);
      WriteLongList(ctx, writer, value.Priority);
      WriteStringNullable(ctx, writer, value.Tooltip);
      writer.Write(value.IsNavigatable);
      writer.Write(value.Layer);
      writer.Write(value.IsExactRange);
      JetBrains.Rider.Model.DocumentVersion.Write(ctx, writer, value.DocumentVersion);
      WriteStringNullable(ctx, writer, value.TextToHighlight);
      writer.Write(value.Id);
      writer.Write(value.RegistryKey);
      writer.Write(value.Start);
      writer.Write(value.End);
    };
    
    //fields
    [JetBrains.Annotations.NotNull]
    public Icon Icon { get; private set; }
    
    /// <summary>
    /// Priority is a list of longs that Equals compares element by element rather than by
    /// reference.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    public System.Collections.Generic.List<long> Priority { get; private set; }
    
    [JetBrains.Annotations.CanBeNull]
    public string Tooltip { get; private set; }
    
    public bool IsNavigatable { get; private set; }
    //constructor
    public GutterMarkHighlighterModel([JetBrains.Annotations.NotNull] Icon icon, [JetBrains.Annotations.NotNull] System.Collections.Generic.List<long> priority, [JetBrains.Annotations.CanBeNull] string tooltip, bool isNavigatable, int layer, bool isExactRange, [JetBrains.Annotations.NotNull] DocumentVersion documentVersion, [JetBrains.Annotations.CanBeNull] string textToHighlight, int id, int registryKey, int start, int end) : base(layer,isExactRange,documentVersion,textToHighlight,id,registryKey,start,end)
    {
      // Only icon and priority are checked here; tooltip is allowed to be null. The remaining
      // arguments were already passed to the base constructor.
      if (icon == null) throw new System.ArgumentNullException("icon");
      if (priority == null) throw new System.ArgumentNullException("priority");
      Icon = icon;
      Priority = priority;
      Tooltip = tooltip;
      IsNavigatable = isNavigatable;
    }
    //equals trait
    public override bool Equals(object obj)
    {
      if (object.ReferenceEquals(null, obj)) return false;
      if (object.ReferenceEquals(this, obj)) return true;
      // The exact type check means an instance of a subclass never equals an instance of this
      // class, even when every field matches.
      if (obj.GetType() != GetType()) return false;
      return Equals((GutterMarkHighlighterModel) obj);
    }
    public bool Equals(GutterMarkHighlighterModel other)
    {
      if (object.ReferenceEquals(null, other)) return false;
      if (object.ReferenceEquals(this, other)) return true;
      // Priority uses SequenceEqual, so two distinct lists [1, 2] and [1, 2] are equal, while [1,
      // 2] and [2, 1] are not. The strings go through object.Equals, so two null tooltips count as
      // equal. Inherited fields are compared too.
      return
        object.Equals(Icon, other.Icon) &&
        Priority.SequenceEqual(other.Priority) &&
        object.Equals(Tooltip, other.Tooltip) &&
        IsNavigatable == other.IsNavigatable &&
        Layer == other.Layer &&
        IsExactRange == other.IsExactRange &&
        object.Equals(DocumentVersion, other.DocumentVersion) &&
        object.Equals(TextToHighlight, other.TextToHighlight) &&
        Id == other.Id &&
        RegistryKey == other.RegistryKey &&
        Start == other.Start &&
        End == other.End;
    }
    //hash code trait
    public override int GetHashCode()
    {
      // Unchecked lets hash * 31 wrap around on overflow instead of throwing. Each step multiplies
      // the running value by 31 and adds the next field's hash, so the field order affects the
      // result.
      unchecked
      {
        int hash = 0;
        hash = hash * 31 + Icon.GetHashCode();
        // The list goes through CollectionUtil instead of its own GetHashCode, which for List<T>
        // is by reference while Equals compares elements.
        hash = hash * 31 + JetBrains.Util.CollectionUtil.GetHashCode(Priority);
        // A null string adds 0, matching Equals, which treats two nulls as equal.
        hash = hash * 31 + (Tooltip != null ? Tooltip.GetHashCode() : 0);
        hash = hash * 31 + IsNavigatable.GetHashCode();
        hash = hash * 31 + Layer.GetHashCode();
        hash = hash * 31 + IsExactRange.GetHashCode();
        hash = hash * 31 + DocumentVersion.GetHashCode();
        hash = hash * 31 + (TextToHighlight != null ? TextToHighlight.GetHashCode() : 0);
        hash = hash * 31 + Id.GetHashCode();
        hash = hash * 31 + RegistryKey.GetHashCode();
        hash = hash * 31 + Start.GetHashCode();
        hash = hash * 31 + End.GetHashCode();
        return hash;
      }
    }
    //pretty print
    public void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      // Prints the fields in the same order as the wire format, each on its own indented line.
      printer.Println("GutterMarkHighlighterModel (");
      using (printer.IndentCookie())
      {
        printer.Print("icon = "); ((object)Icon).PrintEx(printer); printer.Println();
        printer.Print("priority = "); ((object)Priority).PrintEx(printer); printer.Println();
        printer.Print("tooltip = "); ((object)Tooltip).PrintEx(printer); printer.Println();
        printer.Print("isNavigatable = "); ((object)IsNavigatable).PrintEx(printer); printer.Println();
        printer.Print("layer = "); ((object)Layer).PrintEx(printer); printer.Println();
        printer.Print("isExactRange = "); ((object)IsExactRange).PrintEx(printer); printer.Println();
        printer.Print("documentVersion = "); ((object)DocumentVersion).PrintEx(printer); printer.Println();
        printer.Print("textToHighlight = "); ((object)TextToHighlight).PrintEx(printer); printer.Println();
        printer.Print("id = "); ((object)Id).PrintEx(printer); printer.Println();
        printer.Print("registryKey = "); ((object)RegistryKey).PrintEx(printer); printer.Println();
        printer.Print("start = "); ((object)Start).PrintEx(printer); printer.Println();
        printer.Print("end = "); ((object)End).PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    public override string ToString()
    {
      var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
  }
  /// <summary>
  /// <p>List of highlighter ids</p>
  /// </summary>
  public class HighlighterIdList : JetBrains.Platform.RdFramework.Base.IPrintable, System.IEquatable<HighlighterIdList>
  {
    //companion
    
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<System.Collections.Generic.List<int>> ReadIntList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<int>(JetBrains.Platform.RdFramework.Impl.Serializers.ReadInt);
    
    /// <summary>
    /// The only field is a list of ints read by ReadIntList. A list of one element reads back as a
    /// one-element list.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<HighlighterIdList> Read = (ctx, reader) => 
    {
      var elements = ReadIntList(ctx, reader);
      return new HighlighterIdList(elements);
    };
    
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<System.Collections.Generic.List<int>> WriteIntList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<int>(JetBrains.Platform.RdFramework.Impl.Serializers.WriteInt);
    
    /// <summary>
    /// Writes just the list, matching Read.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<HighlighterIdList> Write = (ctx, writer, value) => 
    {
      WriteIntList(ctx, writer, value.Elements);
    };
    
    //fields
    [JetBrains.Annotations.NotNull]
    public System.Collections.Generic.List<int> Elements { get; private set; }
    //constructor
    public HighlighterIdList([JetBrains.Annotations.NotNull] System.Collections.Generic.List<int> elements)
    {
      // A null list is rejected, but an empty list is accepted and round-trips as empty.
      if (elements == null) throw new System.ArgumentNullException("elements");
      Elements = elements;
    }
    //equals trait
    public override bool Equals(object obj)
    {
      if (object.ReferenceEquals(null, obj)) return false;
      if (object.ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((HighlighterIdList) obj);
    }
    public bool Equals(HighlighterIdList other)
    {
      if (object.ReferenceEquals(null, other)) return false;
      if (object.ReferenceEquals(this, other)) return true;
      // Element-wise comparison in order: two empty lists are equal, and [3, 5] differs from [5,
      // 3].
      return Elements.SequenceEqual(other.Elements);
    }
    //hash code trait
    public override int GetHashCode()
    {
      unchecked
      {
        // Starting from 0 with a single field, the result is 0 * 31 plus the list hash, which is
        // simply the list hash.
        int hash = 0;
        hash = hash * 31 + JetBrains.Util.CollectionUtil.GetHashCode(Elements);
        return hash;
      }
    }
    //pretty print
    public void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      printer.Println("HighlighterIdList (");
      using (printer.IndentCookie())
      {
        printer.Print("elements = "); ((object)Elements).PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    public override string ToString()
    {
      var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
  }
  /// <summary>
  /// <p>List of highlighters</p>
  /// </summary>
  public class HighlighterList : JetBrains.Platform.RdFramework.Base.IPrintable, System.IEquatable<HighlighterList>
  {
    //companion
    
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<System.Collections.Generic.List<HighlighterModel>> ReadHighlighterModelList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<HighlighterModel>(HighlighterModel.Read);
    
    /// <summary>
    /// Each element is read with HighlighterModel.Read, so the list is typed by the base model.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxReadDelegate<HighlighterList> Read = (ctx, reader) => 
    {
      // The list is the whole payload; the HighlighterList around it adds only content equality
      // and printing.
      var elements = ReadHighlighterModelList(ctx, reader);
      return new HighlighterList(elements);
    };
    
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<System.Collections.Generic.List<HighlighterModel>> WriteHighlighterModelList = JetBrains.Platform.RdFramework.Impl.SerializersEx.List<HighlighterModel>(HighlighterModel.Write);
    
    /// <summary>
    /// Writes each element with HighlighterModel.Write through the list serializer, mirroring Read.
    /// </summary>
    public static JetBrains.Platform.RdFramework.CtxWriteDelegate<HighlighterList> Write = (ctx, writer, value) => 
    {
      WriteHighlighterModelList(ctx, writer, value.Elements);
    };
    
    //fields
    [JetBrains.Annotations.NotNull]
    public System.Collections.Generic.List<HighlighterModel> Elements { get; private set; }
    //constructor
    public HighlighterList([JetBrains.Annotations.NotNull] System.Collections.Generic.List<HighlighterModel> elements)
    {
      // Null is rejected, while an empty list is a valid value.
      if (elements == null) throw new System.ArgumentNullException("elements");
      Elements = elements;
    }
    //equals trait
    public override bool Equals(object obj)
    {
      if (object.ReferenceEquals(null, obj)) return false;
      if (object.ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((HighlighterList) obj);
    }
    public bool Equals(HighlighterList other)
    {
      if (object.ReferenceEquals(null, other)) return false;
      if (object.ReferenceEquals(this, other)) return true;
      // Relies on each element's own Equals, so list equality is only as deep as the
      // HighlighterModel comparison.
      return Elements.SequenceEqual(other.Elements);
    }
    //hash code trait
    public override int GetHashCode()
    {
      unchecked
      {
        int hash = 0;
        // The list hash is combined with a starting value of 0, so it is returned as it is.
        hash = hash * 31 + JetBrains.Util.CollectionUtil.GetHashCode(Elements);
        return hash;
      }
    }
    //pretty print
    public void Print(JetBrains.Platform.RdFramework.Util.PrettyPrinter printer)
    {
      // Prints the list under one indented "elements" line.
      printer.Println("HighlighterList (");
      using (printer.IndentCookie())
      {
        printer.Print("elements = "); ((object)Elements).PrintEx(printer); printer.Println();
      }
      printer.Print(")");
    }
    public override string ToString()
    {
      // Same single-line rendering as the other types, built from Print.
      var printer = new JetBrains.Platform.RdFramework.Util.SingleLinePrettyPrinter();
      Print(printer);
      return printer.ToString();
    }
  }
}
