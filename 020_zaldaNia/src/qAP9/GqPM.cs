/*
 * Declares a public contract of five void methods; four take non-null identifiers, and two of
 * those pair a reference id with a before or after id.
 */
namespace qAP9
{
  public interface GqPM
  {
    void TjeK();

    void Bjea([NotNull] object referenceId, [NotNull] object beforeId);

    void BjeD([NotNull] object referenceId, [NotNull] object afterId);

    void sje8([NotNull] object id);

    void bjeI([NotNull] object id);
  }
}
