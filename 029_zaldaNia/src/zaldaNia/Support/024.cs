using System;
using System.Collections.Generic;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Support
{
    /// <summary>
    /// Registers lookups for types.
    /// </summary>
    public interface ILookupRegistry
    {
        /// <summary>
        /// Returns true when lookups for type t can be registered.
        /// </summary>
        bool Supports(Type t);

        /// <summary>
        /// Register and Unregister take the same type and lookup pair.
        /// </summary>
        void Register(Type t, IChainLookup lookup);

        void Unregister(Type t, IChainLookup lookup);
    }

    /// <summary>
    /// Called for a transition.
    /// </summary>
    public delegate void TransitionHandler(Transition t);

    /// <summary>
    /// Builds a result from a context.
    /// </summary>
    public delegate TResult ContextFactory<TResult, TContext>(TContext context);


    /// <summary>
    /// Looks up implementations of a type for an item.
    /// </summary>
    public interface ILookup
    {
        /// <summary>
        /// Returns null when item offers no implementation of type.
        /// </summary>
        [CanBeNull]
        object Lookup(object item, [NotNull] Type type);
    }

    /// <summary>
    /// Provides a lookup context for items.
    /// </summary>
    public interface IContextProvider<T>
    {
        /// <summary>
        /// Returns a context for item. It is never null.
        /// </summary>
        [NotNull]
        IContextLookup GetContext([NotNull] T item);
    }

    /// <summary>
    /// A unit of work that can be undone and redone.
    /// </summary>
    public interface IUndoUnit : IDisposable
    {
        /// <summary>
        /// Undo and Redo are used in turn. Check CanUndo or CanRedo first.
        /// </summary>
        void Undo();

        void Redo();

        bool CanUndo();

        bool CanRedo();

        string UndoName { get; }

        string RedoName { get; }

        /// <summary>
        /// Tells whether unit can be combined with this unit.
        /// </summary>
        bool CanMerge(IUndoUnit unit);

        /// <summary>
        /// Tells whether this unit can take the place of unit.
        /// </summary>
        bool CanReplace(IUndoUnit unit);
    }

    /// <summary>
    /// Looks up an implementation of type for subject.
    /// </summary>
    public delegate object LookupHandler(object subject, Type type);

    /// <summary>
    /// Looks up implementations of a type.
    /// </summary>
    public interface IContextLookup
    {
        /// <summary>
        /// Returns null when no implementation of type is available.
        /// </summary>
        [CanBeNull]
        object Lookup([NotNull] Type type);
    }


    /// <summary>
    /// A scope of undoable changes that is either ended or cancelled.
    /// </summary>
    public interface IUndoScope : IDisposable
    {
        /// <summary>
        /// Cancel and End each close the scope.
        /// </summary>
        void Cancel();

        void End();
    }



    /// <summary>
    /// An object that carries a tag.
    /// </summary>
    public interface ITaggable
    {
        /// <summary>
        /// Arbitrary data attached to the object. It may be null.
        /// </summary>
        [CanBeNull]
        object Tag { get; set; }
    }

    /// <summary>
    /// Reads, writes and compares the state of objects.
    /// </summary>
    public interface IStateMapper
    {
        /// <summary>
        /// Reads the state of subject.
        /// </summary>
        object GetState(object subject);

        /// <summary>
        /// Restores subject to a state returned by GetState.
        /// </summary>
        void SetState(object subject, object state);

        /// <summary>
        /// Compares two states returned by GetState.
        /// </summary>
        bool StatesEqual(object state1, object state2);
    }

    /// <summary>
    /// Collects undo units and transactions.
    /// </summary>
    public interface IUndoManager
    {
        /// <summary>
        /// Opens a transaction for items. The returned scope is never null and has to be ended or
        /// cancelled.
        /// </summary>
        [NotNull]
        IUndoScope BeginTransaction<T>(string undoName, string redoName, IEnumerable<T> items);

        /// <summary>
        /// Adds unit to the undo history.
        /// </summary>
        void AddUnit(IUndoUnit unit);

        /// <summary>
        /// Opens a transaction. The returned scope is never null and has to be ended or cancelled.
        /// </summary>
        [NotNull]
        IUndoScope BeginTransaction(string undoName, string redoName);
    }

    /// <summary>
    /// A lookup that delegates to a next lookup.
    /// </summary>
    public interface IChainLookup : ILookup
    {
        /// <summary>
        /// The lookup to fall back on. It is never null.
        /// </summary>
        void SetNext([NotNull] ILookup next);
    }
}
