/*
 * Declares the support contracts for lookups, undo and state machines. ILookup and ITypeLookup
 * resolve a service by System.Type, with or without a subject item. ILookupDecorator is an ILookup
 * that can be chained to a next lookup, and ILookupRegistry registers and unregisters decorators
 * per type. Undo work is grouped into disposable transactions that are either ended or canceled,
 * and individual IUndoUnit objects can be checked for merging or replacing.
 */
namespace zaldaNia.Support
{
    public interface IUndoTransaction : System.IDisposable
    {
        void Cancel();
        void End();
    }

    public delegate void TransitionHandler(StateTransition t);

    public interface ILookupDecorator : ILookup
    {
        /// <summary>
        /// Links this decorator to the lookup that follows it in the chain; the argument must not
        /// be null.
        /// </summary>
        void SetNext([zaldaNia.Support.Annotations.NotNull] zaldaNia.Support.ILookup next);
    }

    public interface IStateAdapter
    {
        object GetState(object subject);
        void SetState(object subject, object state);
        /// <summary>
        /// AreEqual compares two states of the kind GetState returns, so a caller can tell whether
        /// a subject changed before storing a new state.
        /// </summary>
        bool AreEqual(object state1, object state2);
    }

    public interface IContextProvider<T>
    {
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.Support.ITypeLookup GetContext([zaldaNia.Support.Annotations.NotNull] T item);
    }

    public delegate void StateTransitionHandler(State newState, State lastState);

    public interface ILookup
    {
        [zaldaNia.Support.Annotations.CanBeNull]
        object Lookup(object item, [zaldaNia.Support.Annotations.NotNull] System.Type type);
    }

    public interface ILookupRegistry
    {
        bool IsRegistered(System.Type t);
        void Register(System.Type t, zaldaNia.Support.ILookupDecorator lookup);
        void Unregister(System.Type t, zaldaNia.Support.ILookupDecorator lookup);
    }

    public interface ITaggable
    {
        [zaldaNia.Support.Annotations.CanBeNull]
        object Tag { get; set; }
    }

    public interface IUndoUnit : System.IDisposable
    {
        void Undo();
        void Redo();
        bool CanUndo();
        bool CanRedo();
        string UndoName { get; }
        string RedoName { get; }
        /// <summary>
        /// Both methods take another unit, so two units can be compared before both are kept.
        /// </summary>
        bool CanMerge(zaldaNia.Support.IUndoUnit unit);
        bool CanReplace(zaldaNia.Support.IUndoUnit unit);
    }

    public delegate void MachineStateHandler(zaldaNia.Support.StateMachine machine, zaldaNia.Support.State state);

    public delegate void StateChangedHandler(State newState, State lastState);

    public delegate TResult ContextResolver<TResult, TContext>(TContext context);

    public delegate void MachineTransitionHandler(zaldaNia.Support.StateMachine machine, zaldaNia.Support.StateTransition transition);

    public delegate object TypedLookupHandler(object subject, System.Type type);

    public interface ITypeLookup
    {
        [zaldaNia.Support.Annotations.CanBeNull]
        object Lookup([zaldaNia.Support.Annotations.NotNull] System.Type type);
    }

    public interface IUndoService
    {
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.Support.IUndoTransaction CreateTransaction<T>(string undoName, string redoName, System.Collections.Generic.IEnumerable<T> items);
        void AddUnit(zaldaNia.Support.IUndoUnit unit);
        [zaldaNia.Support.Annotations.NotNull]
        zaldaNia.Support.IUndoTransaction CreateTransaction(string undoName, string redoName);
    }
}

namespace zaldaNia.Support.Extensions
{
    /// <summary>
    /// The base implementation may be null and so may the result; restricting TResult to reference
    /// types is what makes null a valid value here.
    /// </summary>
    [zaldaNia.Support.Annotations.CanBeNull]
    public delegate TResult OverridableExtension<TContext, TResult>(TContext item, [zaldaNia.Support.Annotations.CanBeNull] TResult baseImplementation) where TResult : class;
}
