using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.GraphML.References;

namespace zaldaNia.jalsaTro.GraphML.Writer
{
  /// <summary>
  /// Finds the shared objects of a graph: during the first, discarded write pass it counts how
  /// often each shareable object is written; <see cref="Collect"/> then gives an id to each object
  /// written more than once (or named by a reference id handler), and the second pass writes
  /// those as references to the shared data.
  /// </summary>
  public class ReferenceCollector : IReferenceHandler
  {
    private readonly Dictionary<object, int> occurrences = new Dictionary<object, int>(IdentityComparer.Instance);
    private readonly List<object> order = new List<object>();
    private readonly Dictionary<object, IReference> references = new Dictionary<object, IReference>(IdentityComparer.Instance);
    private readonly List<IReference> internalReferences = new List<IReference>();
    private EventHandler<ReferenceEventArgs> queryReferenceId;

    /// <summary>Adds a handler that may name the reference id (and kind) of an object.</summary>
    public void AddQueryReferenceIdHandler([NotNull] EventHandler<ReferenceEventArgs> handler)
    {
      queryReferenceId += handler;
    }

    /// <summary>The internal references, written once in the shared data block.</summary>
    [NotNull]
    public IEnumerable<IReference> References
    {
      get { return internalReferences; }
    }

    /// <summary>
    /// Records one occurrence of <paramref name="subject"/>; <c>true</c> on the first one, so its
    /// content is walked only once.
    /// </summary>
    public bool IsReferenceable(IWriteContext context, object subject)
    {
      int count;
      occurrences.TryGetValue(subject, out count);
      occurrences[subject] = count + 1;
      if (count == 0)
      {
        order.Add(subject);
      }
      return count == 0;
    }

    /// <summary>Gives the references: ids named by the handlers, generated ids for objects met more than once.</summary>
    public void Collect([NotNull] IWriteContext context)
    {
      references.Clear();
      internalReferences.Clear();
      int next = 0;
      foreach (object subject in order)
      {
        var args = new ReferenceEventArgs(context, subject);
        if (queryReferenceId != null)
        {
          foreach (EventHandler<ReferenceEventArgs> handler in queryReferenceId.GetInvocationList())
          {
            handler(this, args);
            if (args.Handled) break;
          }
        }
        Reference reference = null;
        if (!string.IsNullOrEmpty(args.ReferenceId))
        {
          reference = new Reference(args.ReferenceId, subject, args.ReferenceType);
        }
        else if (occurrences[subject] > 1)
        {
          reference = new Reference((next++).ToString(System.Globalization.CultureInfo.InvariantCulture), subject, ReferenceKind.Internal);
        }
        if (reference != null)
        {
          references[subject] = reference;
          if (reference.ReferenceType == ReferenceKind.Internal)
          {
            internalReferences.Add(reference);
          }
        }
      }
    }

    public IEnumerable<IReference> InternalHandles
    {
      get { return internalReferences; }
    }

    public IReference GetReference(IWriteContext context, object subject)
    {
      IReference reference;
      return references.TryGetValue(subject, out reference) ? reference : null;
    }

    public bool IsSharedData(IWriteContext context, object subject)
    {
      IReference reference = GetReference(context, subject);
      return reference != null && reference.ReferenceType == ReferenceKind.Internal;
    }

    public void WriteReference(IWriteContext context, object subject)
    {
      GraphMLWriterExtensions.Serialize<IReference>(context, GetReference(context, subject));
    }

    private sealed class Reference : IReference
    {
      public Reference(string id, object subject, ReferenceKind kind)
      {
        Id = id;
        Subject = subject;
        ReferenceType = kind;
      }

      public ReferenceKind ReferenceType { get; private set; }
      public object Subject { get; private set; }
      public string Id { get; private set; }
    }

    private sealed class IdentityComparer : IEqualityComparer<object>
    {
      internal static readonly IdentityComparer Instance = new IdentityComparer();

      public new bool Equals(object x, object y)
      {
        return ReferenceEquals(x, y) || (x != null && x.GetType().IsValueType && x.Equals(y));
      }

      public int GetHashCode(object obj)
      {
        return obj.GetType().IsValueType ? obj.GetHashCode() : RuntimeHelpers.GetHashCode(obj);
      }
    }
  }
}
