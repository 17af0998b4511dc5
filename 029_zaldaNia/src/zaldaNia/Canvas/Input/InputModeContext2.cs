using System;
using zaldaNia.Support;

namespace zaldaNia.Canvas.Input
{
  /// <summary>
  /// An implementation of <see cref="IInputModeContext"/> that provides methods for 
  /// comfortable access to the <see cref="CanvasControl"/> and the parent <see cref="IInputMode"/>.
  /// </summary>
  public class InputModeContext2: IInputModeContext
  {
    private readonly CanvasControl canvasControl;
    private readonly IInputMode parentInputMode;
    private readonly ILookupSource lookup;


    /// <summary>
    /// Represents an empty context that does not provide a <see cref="CanvasControl"/> or a parent <see cref="IInputMode"/>.
    /// </summary>
    public static readonly IInputModeContext Empty = new InputModeContext2(null, null, Lookups.Empty);

    /// <summary>
    /// Creates a <see cref="IInputModeContext"/> using the provided <see cref="IInputModeOwner"/> as the
    /// context's <see cref="ParentInputMode"/>. Lookups are delegated to the owner's context.
    /// </summary>
    public static IInputModeContext Create(IInputModeOwner parent)
    {
      return new RootLookupContext(parent, null);
    }

    /// <summary>
    /// Creates a <see cref="IInputModeContext"/> using the provided <see cref="IInputModeOwner"/> as the
    /// context's <see cref="ParentInputMode"/>. The provided look up mechanism is used to obtain
    /// properties of the context.
    /// </summary>
    public static IInputModeContext Create(IInputModeOwner parent, ILookupSource lookup)
    {
      return new RootLookupContext(parent, lookup);
    }


    /// <summary>
    /// Creates a <see cref="IInputModeContext"/> using the provided <see cref="IInputModeOwner"/> as the
    /// context's <see cref="ParentInputMode"/>. The provided look up handler is used to obtain
    /// properties of the context.
    /// </summary>
    public static IInputModeContext Create(IInputModeOwner parent, LookupHandler lookup)
    {
      // The owner is passed to the delegate lookup together with the handler.
      return new RootLookupContext(parent, new DelegateLookup(lookup, parent));
    }


    /// <summary>
    /// Creates a <see cref="IInputModeContext"/> using the provided <see cref="IInputMode"/> as the
    /// context's <see cref="ParentInputMode"/> and a provided <see cref="IInputModeContext"/> as the
    /// context's parent. The given look up mechanism is queried first and if no instance could be found,
    /// the given context's look up mechanism is queried.
    /// </summary>
    public static IInputModeContext Create(IInputMode parent, IInputModeContext parentContext, ILookupSource lookup)
    {
      return new ParentLookupContext(parent, parentContext, lookup);
    }


    /// <summary>
    /// Creates a <see cref="IInputModeContext"/> using the provided <see cref="IInputMode"/> as the
    /// context's <see cref="ParentInputMode"/> and a provided <see cref="IInputModeContext"/> as the
    /// context's parent. The given look up handler is queried first and if no instance could be found,
    /// the given context's look up mechanism is queried.
    /// </summary>
    public static IInputModeContext Create(IInputMode parent, IInputModeContext parentContext, LookupHandler lookup)
    {
      return new ParentLookupContext(parent, parentContext, new DelegateLookup(lookup));
    }

    /// <summary>
    /// Creates a new input context for the given canvas.
    /// An empty <see cref="ILookupSource"/> is used, consequently, every query
    /// will return <c>null</c>.
    /// </summary>
    /// <param name="canvasControl">The canvas to get information from.</param>
    public InputModeContext2(CanvasControl canvasControl): this(canvasControl, null, Lookups.Empty)
    {
    }

    /// <summary>
    /// Creates a new input context for the given canvas.
    /// An empty <see cref="ILookupSource"/> is passed.
    /// </summary>
    /// <param name="canvasControl">The canvas to get information from.</param>
    /// <param name="mode">The input mode.</param>
    public InputModeContext2(CanvasControl canvasControl, IInputMode mode): this(canvasControl, mode, Lookups.Empty)
    {
    }

    /// <summary>
    /// Creates a new input context for the given canvas.
    /// </summary>
    /// <param name="canvasControl">The canvas to get information from.</param>
    /// <param name="mode">The input mode.</param>
    /// <param name="lookup">A <see cref="ILookupSource"/> for this context. Must not be <c>null</c>.</param>
    public InputModeContext2(CanvasControl canvasControl, IInputMode mode, ILookupSource lookup)
    {
      // Null is rejected; callers that want no lookup should pass Lookups.Empty.
      if (lookup == null)
        throw new ArgumentNullException("lookup cannot be null! Use Lookups.Empty!", "lookup");

      this.canvasControl = canvasControl;
      parentInputMode = mode;
      this.lookup = lookup;
    }


    /// <summary>
    /// Implementation of <see cref="IInputModeContext.CanvasControl"/>.
    /// </summary>
    public CanvasControl CanvasControl
    {
      get { return canvasControl; }
    }

    /// <summary>
    /// The parent input mode of this context.
    /// </summary>
    public IInputMode ParentInputMode
    {
      get { return parentInputMode; }
    }

    /// <summary>
    /// Looks up an implementation of the given type.
    /// </summary>
    public virtual object Lookup(Type type)
    {
      return lookup.Lookup(type);
    }

    private class RootLookupContext: IInputModeContext
    {
      private readonly IInputModeOwner parent;
      private readonly ILookupSource lookup;

      internal RootLookupContext(IInputModeOwner parent, ILookupSource lookup)
      {
        this.parent = parent;
        this.lookup = lookup;
      }

      /// <summary>
      /// Implementation of <see cref="IInputModeContext.CanvasControl"/>.
      /// </summary>
      public CanvasControl CanvasControl
      {
        // The canvas is read from the owner on every access, so it follows the owner's current
        // canvas.
        get { return parent.Canvas; }
      }

      /// <summary>
      /// The parent input mode of this context.
      /// </summary>
      public IInputMode ParentInputMode
      {
        get { return parent; }
      }

      /// <summary>
      /// Looks up an implementation of the given type.
      /// </summary>
      public object Lookup(Type type)
      {
        // With an explicit lookup only that source is asked. Otherwise the owner's context is
        // asked, and if it finds nothing, the owner itself is returned when it matches the type.
        // The result is null if the owner has no context.
        if (lookup != null)
        {
          return lookup.Lookup(type);
        }
        else
        {
          IInputModeContext ctx = parent.InputModeContext;
          if (ctx != null)
          {
            object result = ctx.Lookup( type );
            if ( result == null && type.IsInstanceOfType( parent ) )
            {
              result = parent;
            }
            return result;
          }
          else
          {
            return null;
          }
        }
      }
    }
    
    private class ParentLookupContext : IInputModeContext
    {
      private readonly IInputMode parent;
      private readonly ILookupSource lookup;
      private readonly IInputModeContext context;

      internal ParentLookupContext(IInputMode parent, IInputModeContext context, ILookupSource lookup) 
      {
        this.parent = parent;
        this.lookup = lookup;
        this.context = context;
      }

      /// <summary>
      /// Implementation of <see cref="IInputModeContext.CanvasControl"/>.
      /// </summary>
      public CanvasControl CanvasControl
      {
        // The canvas always comes from the parent context.
        get { return context.CanvasControl; }
      }

      /// <summary>
      /// The parent input mode of this context.
      /// </summary>
      public IInputMode ParentInputMode
      {
        get { return parent; }
      }
    
      /// <summary>
      /// Looks up an implementation of the given type.
      /// </summary>
      public object Lookup(Type type)
      {
        // When the lookup is the parent context itself, it is asked only once, and the parent mode
        // is the fallback.
        if ((object) context == lookup)
        { // query context only once
          object result = context.Lookup( type );
          if ( result == null && type.IsInstanceOfType( parent ) )
          { // fallback for InputModes
            result = parent;
          }
          return result;
        }
        else
        {
          // Own lookup first, then the parent context. In this branch the parent mode is not used
          // as a fallback.
          object result = lookup.Lookup( type );
          if ( result == null )
          {
            return context.Lookup( type );
          }
          else
          {
            return result;
          }
        }
      }
    }
  }
}
