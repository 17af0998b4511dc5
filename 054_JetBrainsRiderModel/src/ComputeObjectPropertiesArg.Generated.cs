/*
 * Defines two types that carry debugger data over an rd protocol connection. The first is a
 * single-integer request argument used to ask for an object's properties. The second is a context
 * record holding pause state, the active thread id, an optional breakpoint, a list of stacks and
 * five remote task handlers, one of which takes that argument type. Each type's static Read and
 * Write must visit fields in the same order, because the stream has no field names. The context's
 * Read rebuilds its handlers from the stream, while its public constructor creates fresh ones.
 * Identify and Init then give those handlers ids and names under the context.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Tasks;
using JetBrains.Platform.RdFramework.Tasks.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// Request value whose identity is entirely its ObjectId, so two instances built from the same id
  /// compare equal and hash alike.
  /// </summary>
  public class ComputeObjectPropertiesArg : IEquatable<ComputeObjectPropertiesArg>, IPrintable
  {
    public int ObjectId
    {
      get;
      private set;
    }
    
    public ComputeObjectPropertiesArg(int objectId)
    {
      this.ObjectId = objectId;
    }
    
    #region IPrintable
    
    public void Print(PrettyPrinter printer)
    {
      printer.Println("ComputeObjectPropertiesArg (");
      using (printer.IndentCookie()) {
        printer.Print("objectId = "); PrintableEx.PrintEx(this.ObjectId, printer);
        printer.Println();
      }
      printer.Print(")");
    }
    
    #endregion
    
    /// <summary>
    /// Consumes exactly one int from the reader, mirroring Write, which emits only ObjectId; any
    /// extra field would have to be added to both in the same position.
    /// </summary>
    public static ComputeObjectPropertiesArg Read(SerializationCtx ctx, UnsafeReader reader)
    {
      int objectId = reader.ReadInt();
      
      ComputeObjectPropertiesArg res = new ComputeObjectPropertiesArg(objectId);
      return res;
    }
    
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ComputeObjectPropertiesArg value)
    {
      writer.Write(value.ObjectId);
    }
    
    #region equals
    
    /// <summary>
    /// Instances of a derived type are never equal to this one, because the runtime types must
    /// match before the field comparison runs.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != this.GetType()) return false;
      return Equals((ComputeObjectPropertiesArg) obj);
    }
    
    /// <summary>
    /// Null gives false, the same reference gives true without reading fields, and otherwise only
    /// ObjectId is compared.
    /// </summary>
    public bool Equals(ComputeObjectPropertiesArg other)
    {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      return ObjectId == other.ObjectId;
    }
    
    #endregion
    
    #region hash code
    
    public override int GetHashCode()
    {
      unchecked 
      {
        int __r = 0;
        // Starting from 0, 0 * 397 is 0 and XOR with the int's hash leaves that hash, which for an
        // int is the value itself, so ObjectId 42 hashes to 42.
        __r = __r * 397 ^ ObjectId.GetHashCode();
        return __r;
      }
    }
    
    #endregion
  }
  
  /// <summary>
  /// Holds one paused-or-running snapshot of a debugged process plus the task handlers through
  /// which the other side asks for frames, locals, child values, evaluations and object properties.
  /// </summary>
  public class ExecutionContextProxy : RdBindableBase
  {
    [NotNull] private readonly RdTaskHandler<ComputeFrameLocalsArg, bool, ComputeFrameLocalsResult> _computeFrameLocals;
    [NotNull] private readonly RdTaskHandler<ComputeValueChildrenArg, bool, ComputeValueChildrenResult> _computeValueChildren;
    [NotNull] private readonly RdTaskHandler<ComputeFramesArg, bool, ComputeFramesResult> _computeFrames;
    [NotNull] private readonly RdTaskHandler<EvaluateArg, bool, EvaluateResult> _evaluateExpressions;
    [NotNull] private readonly RdTaskHandler<ComputeObjectPropertiesArg, bool, ObjectPropertiesProxy> _computeObjectProperties;
    
    public bool IsPaused
    {
      get;
      private set;
    }
    
    public int ActiveThreadId
    {
      get;
      private set;
    }
    
    [CanBeNull]
    
    public BreakpointId Breakpoint
    {
      get;
      private set;
    }
    
    [NotNull]
    
    public List<StackProxy> Stacks
    {
      get;
      private set;
    }
    
    [NotNull]
    public IRdTaskHandler<ComputeFrameLocalsArg, bool, ComputeFrameLocalsResult> ComputeFrameLocals
    {
      get  {return _computeFrameLocals;}
    }
    
    [NotNull]
    public IRdTaskHandler<ComputeValueChildrenArg, bool, ComputeValueChildrenResult> ComputeValueChildren
    {
      get  {return _computeValueChildren;}
    }
    
    [NotNull]
    public IRdTaskHandler<ComputeFramesArg, bool, ComputeFramesResult> ComputeFrames
    {
      get  {return _computeFrames;}
    }
    
    [NotNull]
    public IRdTaskHandler<EvaluateArg, bool, EvaluateResult> EvaluateExpressions
    {
      get  {return _evaluateExpressions;}
    }
    
    [NotNull]
    public IRdTaskHandler<ComputeObjectPropertiesArg, bool, ObjectPropertiesProxy> ComputeObjectProperties
    {
      get  {return _computeObjectProperties;}
    }
    //contructor
    
    internal ExecutionContextProxy(bool isPaused, int activeThreadId, [CanBeNull] BreakpointId breakpoint, [NotNull] List<StackProxy> stacks, [NotNull] RdTaskHandler<ComputeFrameLocalsArg, bool, ComputeFrameLocalsResult> computeFrameLocals, [NotNull] RdTaskHandler<ComputeValueChildrenArg, bool, ComputeValueChildrenResult> computeValueChildren, [NotNull] RdTaskHandler<ComputeFramesArg, bool, ComputeFramesResult> computeFrames, [NotNull] RdTaskHandler<EvaluateArg, bool, EvaluateResult> evaluateExpressions, [NotNull] RdTaskHandler<ComputeObjectPropertiesArg, bool, ObjectPropertiesProxy> computeObjectProperties)
    {
      // Breakpoint is the only reference argument allowed to be null; the list and every handler
      // are checked here, so the public constructor's null stacks argument also fails at this
      // point.
      if (stacks == null) throw new System.ArgumentNullException("stacks");
      if (computeFrameLocals == null) throw new System.ArgumentNullException("computeFrameLocals");
      if (computeValueChildren == null) throw new System.ArgumentNullException("computeValueChildren");
      if (computeFrames == null) throw new System.ArgumentNullException("computeFrames");
      if (evaluateExpressions == null) throw new System.ArgumentNullException("evaluateExpressions");
      if (computeObjectProperties == null) throw new System.ArgumentNullException("computeObjectProperties");
      
      this.IsPaused = isPaused;
      this.ActiveThreadId = activeThreadId;
      this.Breakpoint = breakpoint;
      this.Stacks = stacks;
      this._computeFrameLocals = computeFrameLocals;
      _computeValueChildren = computeValueChildren;
      _computeFrames = computeFrames;
      _evaluateExpressions = evaluateExpressions;
      _computeObjectProperties = computeObjectProperties;
    }
    //secondary constructor
    
    public ExecutionContextProxy(bool isPaused, int activeThreadId, BreakpointId breakpoint, List<StackProxy> stacks) : this(isPaused, activeThreadId, breakpoint, stacks, new RdTaskHandler<ComputeFrameLocalsArg, bool, ComputeFrameLocalsResult>(), new RdTaskHandler<ComputeValueChildrenArg, bool, ComputeValueChildrenResult>(), new RdTaskHandler<ComputeFramesArg, bool, ComputeFramesResult>(), new RdTaskHandler<EvaluateArg, bool, EvaluateResult>(), new RdTaskHandler<ComputeObjectPropertiesArg, bool, ObjectPropertiesProxy>())
    {
    }
    //readers
    
    public static ExecutionContextProxy Read(SerializationCtx ctx, UnsafeReader reader)
    {
      // Field order here must match Write exactly: flag, thread id, nullable breakpoint, counted
      // stacks, then the five handlers in declaration order.
      bool isPaused = reader.ReadBoolean();
      int activeThreadId = reader.ReadInt();
      // A nullness marker comes first, and BreakpointId.Read runs only when it reports a value,
      // mirroring the conditional write in Write.
      BreakpointId breakpoint = reader.ReadNullness() ? BreakpointId.Read(ctx, reader) : null;
      List<StackProxy> stacks = new List<StackProxy>();
      int stacksLength = reader.ReadInt();
      // The count read from the stream presizes the list, so a stream count of 0 yields an empty
      // list and a negative count makes the Capacity setter throw.
      stacks.Capacity = stacksLength;
      for (int i = 0; i < stacksLength; i++)
      {
        stacks.Add(StackProxy.Read(ctx, reader));
      }
      
      // Handlers come from the stream rather than being created new, so the resulting object
      // refers to the handlers described by the sender.
      RdTaskHandler<ComputeFrameLocalsArg, bool, ComputeFrameLocalsResult> computeFrameLocals = RdTaskHandler<ComputeFrameLocalsArg, bool, ComputeFrameLocalsResult>.Read(ctx, reader);
      RdTaskHandler<ComputeValueChildrenArg, bool, ComputeValueChildrenResult> computeValueChildren = RdTaskHandler<ComputeValueChildrenArg, bool, ComputeValueChildrenResult>.Read(ctx, reader);
      RdTaskHandler<ComputeFramesArg, bool, ComputeFramesResult> computeFrames = RdTaskHandler<ComputeFramesArg, bool, ComputeFramesResult>.Read(ctx, reader);
      RdTaskHandler<EvaluateArg, bool, EvaluateResult> evaluateExpressions = RdTaskHandler<EvaluateArg, bool, EvaluateResult>.Read(ctx, reader);
      RdTaskHandler<ComputeObjectPropertiesArg, bool, ObjectPropertiesProxy> computeObjectProperties = RdTaskHandler<ComputeObjectPropertiesArg, bool, ObjectPropertiesProxy>.Read(ctx, reader);
      
      // Uses the internal constructor so the handlers just read are kept instead of the fresh ones
      // the public constructor would make.
      ExecutionContextProxy res = new ExecutionContextProxy(isPaused, activeThreadId, breakpoint, stacks, computeFrameLocals, computeValueChildren, computeFrames, evaluateExpressions, computeObjectProperties);
      return res;
    }
    //writers
    
    public static void Write(SerializationCtx ctx, UnsafeWriter writer, ExecutionContextProxy value)
    {
      writer.Write(value.IsPaused);
      writer.Write(value.ActiveThreadId);
      // WriteNullness writes the presence marker and returns whether a value follows, so a null
      // breakpoint costs only the marker.
      if (writer.WriteNullness(value.Breakpoint)) BreakpointId.Write(ctx, writer, value.Breakpoint);
      // The count precedes the elements because Read needs it to know how many StackProxy entries
      // to consume.
      writer.Write(value.Stacks.Count);
      foreach(var i in value.Stacks)
      {
        StackProxy.Write(ctx, writer, i);
      }
      // Handlers are written through the private fields in the same sequence Read restores them.
      RdTaskHandler<ComputeFrameLocalsArg, bool, ComputeFrameLocalsResult>.Write(ctx, writer, value._computeFrameLocals);
      RdTaskHandler<ComputeValueChildrenArg, bool, ComputeValueChildrenResult>.Write(ctx, writer, value._computeValueChildren);
      RdTaskHandler<ComputeFramesArg, bool, ComputeFramesResult>.Write(ctx, writer, value._computeFrames);
      RdTaskHandler<EvaluateArg, bool, EvaluateResult>.Write(ctx, writer, value._evaluateExpressions);
      RdTaskHandler<ComputeObjectPropertiesArg, bool, ObjectPropertiesProxy>.Write(ctx, writer, value._computeObjectProperties);
    }
    //virtual init
    
    protected override void Init(Lifetime lifetime)
    {
      // Each handler is bound to this object under a fixed name for the given lifetime; the names
      // must match what the peer expects for the same handler.
      _computeFrameLocals.Bind(lifetime, this, "computeFrameLocals"); 
      _computeValueChildren.Bind(lifetime, this, "computeValueChildren"); 
      _computeFrames.Bind(lifetime, this, "computeFrames"); 
      _evaluateExpressions.Bind(lifetime, this, "evaluateExpressions"); 
      _computeObjectProperties.Bind(lifetime, this, "computeObjectProperties"); 
    }
    //identify
    
    public override void Identify(IIdentities ids)
    {
      // Forwards identity assignment to every handler so each has an id before it is bound and
      // used.
      _computeFrameLocals.Identify(ids);
      _computeValueChildren.Identify(ids);
      _computeFrames.Identify(ids);
      _evaluateExpressions.Identify(ids);
      _computeObjectProperties.Identify(ids);
    }
    //print
    
    public override void Print(PrettyPrinter printer)
    {
      printer.Println("ExecutionContextProxy (");
      // Lines printed inside this block are indented, and disposing the cookie restores the indent
      // before the closing parenthesis.
      using (printer.IndentCookie()) {
        printer.Print("isPaused = "); PrintableEx.PrintEx(IsPaused, printer);
        printer.Println();
        printer.Print("activeThreadId = "); PrintableEx.PrintEx(ActiveThreadId, printer);
        printer.Println();
        printer.Print("breakpoint = "); PrintableEx.PrintEx(Breakpoint, printer);
        printer.Println();
        printer.Print("stacks = "); PrintableEx.PrintEx(Stacks, printer);
        printer.Println();
        printer.Print("computeFrameLocals = "); PrintableEx.PrintEx(_computeFrameLocals, printer);
        printer.Println();
        printer.Print("computeValueChildren = "); PrintableEx.PrintEx(_computeValueChildren, printer);
        printer.Println();
        printer.Print("computeFrames = "); PrintableEx.PrintEx(_computeFrames, printer);
        printer.Println();
        printer.Print("evaluateExpressions = "); PrintableEx.PrintEx(_evaluateExpressions, printer);
        printer.Println();
        printer.Print("computeObjectProperties = "); PrintableEx.PrintEx(_computeObjectProperties, printer); 
        printer.Println();
      }
      printer.Print(")");
    }
  }
}
