using zaldaNia.Canvas.Input;

namespace zaldaNia.jalsaTro.UI.Input {
  /// <summary>
  /// A port candidate provider implementation
  /// whose candidates can be registered 
  /// via <see cref="Add(IPortCandidate)"/>.
  /// </summary>
  /// <remarks>
  /// Use this provider if you require custom behavior.
  /// </remarks>
  public class PortCandidateList : global::PortCandidateProvider {
    /// <summary>
    /// Candidates are kept in the order added and duplicates are kept; the same list is handed out
    /// by PortCandidates and CollectCandidates.
    /// </summary>
    private readonly System.Collections.Generic.IList<IPortCandidate> candidates = new System.Collections.Generic.List<IPortCandidate>();

    /// <summary>
    /// Creates a new port candidate at the given location and adds it 
    /// to the collection of port candidates to use.
    /// <see cref="Add(IPortCandidate)"/> for more details.
    /// </summary>
    /// <param name="owner">The port owner.</param>
    /// <param name="location">The port location.</param>
    /// <returns>A new candidate.</returns>
    public virtual IPortCandidate Add(
      [zaldaNia.Support.Annotations.NotNull] Model.IPortOwner owner,
      [zaldaNia.Support.Annotations.NotNull] Model.IPortLocationModelParameter location) {
      return Add(hrskrjfpmfhathhcrt(owner, location));
    }

    /// <summary>
    /// Gets the port candidates as registered by 
    /// invocations of <see cref="Add(IPortCandidate)"/>.
    /// </summary>
    /// <value>A <see cref="System.Collections.Generic.IList{T}"/>of <see cref="IPortCandidate"/> instances.</value>
    /// <seealso cref="Add(IPortCandidate)"/>
    public System.Collections.Generic.IList<IPortCandidate> PortCandidates {
      // Returns the live list, so changes made by callers show up in later candidate queries.
      get { return candidates; }
    }

    /// <summary>
    /// Adds a candidate for each existing port: 
    /// A <see cref="NodePortCandidate"/> instance is created for each port found at
    /// the port owner's <see cref="Model.IPortOwner.Ports">Ports</see> collection. 
    /// </summary>
    /// <param name="owner">The port owner.</param>
    public virtual void AddExistingPorts(
      [zaldaNia.Support.Annotations.NotNull] Model.IPortOwner owner) {
      foreach (Model.hisda p in owner.Ports) {
        // Each existing port becomes its own candidate; calling this twice adds every port twice.
        Add(new NodePortCandidate(p));
      }
    }

    /// <summary>
    /// Registers the candidate for <see cref="CollectCandidates"/>.
    /// </summary>
    /// <param name="candidate">The candidate to register.</param>
    /// <returns>The given candidate.</returns>
    /// <seealso cref="CollectCandidates"/>
    public virtual IPortCandidate Add(IPortCandidate candidate) {
      candidates.Add(candidate);
      return candidate;
    }

    /// <summary>
    /// Gets <see cref="PortCandidates"/>.
    /// </summary>
    /// <param name="context">Input mode context for which candidates are queried.</param>
    /// <returns>All port candidates as returned by the maintained registry.</returns>
    protected override System.Collections.Generic.IEnumerable<IPortCandidate> CollectCandidates(
        IInputModeContext context) {
      // Returns the stored list itself rather than a copy.
      return candidates;
    }
  }
}
