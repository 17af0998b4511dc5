/*
 * Assigns a double score to a single gkadbgeqsecnit candidate.
 */
namespace zaldaNia.jalsaTro.Layout
{
  public interface ICandidateScorer
  {
    double GetScore(gkadbgeqsecnit candidate);
  }
}
