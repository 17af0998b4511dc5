using zaldaNia.Canvas.Input;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// A port candidate provider that returns the candidates of an explicit list.
  /// </summary>
  /// <remarks>
  /// Subclasses may override the methods to return more specialized candidates.
  /// </remarks>
  public class ListPortCandidateProvider : PortCandidateProviderBase
  {

    /// <summary>
    /// Adds a candidate for the given port owner
    /// and location parameter.
    /// </summary>
    public virtual IPortCandidate Add([NotNull] IPortOwner owner, [NotNull] IPortLocationModelParameter location)
    {
      // The candidate is built by the base class factory and then goes through the virtual Add, so
      // overrides of Add also see these candidates.
      return Add(CreateCandidate(owner, location));
    }

    /// <summary>
    /// Convenience property that allows direct access to the underlying collection of candidates.
    /// </summary>    
    public System.Collections.Generic.IList<IPortCandidate> PortCandidates
    {
      // Exposes the live list, not a copy; changes made through it show up in later candidate
      // queries.
      get { return set;}
    }

    /// <summary>
    /// Adds candidates for the existing ports of the given <paramref name="owner"/>
    /// to the list.
    /// </summary>
    /// <param name="owner">The owner whose ports need to get candidates.</param>
    public virtual void AddExistingPorts([NotNull] IPortOwner owner)
    {
      foreach (var port in owner.Ports) {
        // Each existing port is wrapped as it is now; ports added to the owner later are not
        // picked up automatically.
        Add(new PortCandidate(port));
      }
    }

    /// <summary>
    /// Adds the given candidate to the underlying collection of candidates.
    /// </summary>
    /// <param name="candidate">The port candidate</param>    
    public virtual IPortCandidate Add(IPortCandidate candidate)
    {
      set.Add(candidate);
      return candidate;
    }

    protected override System.Collections.Generic.IEnumerable<IPortCandidate> GetPortCandidates(IInputModeContext context)
    {
      // Returns the same list each time, so every context gets the same candidates in insertion
      // order, duplicates included.
      return set;
    }

    private readonly System.Collections.Generic.IList<IPortCandidate> set = new System.Collections.Generic.List<IPortCandidate>();
  }
}
