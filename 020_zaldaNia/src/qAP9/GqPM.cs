namespace qAP9
{
  public interface GqPM
  {
    void TjeK();

    void Bjea([Ohps] object referenceId, [Ohps] object beforeId);

    void BjeD([Ohps] object referenceId, [Ohps] object afterId);

    void sje8([Ohps] object id);

    void bjeI([Ohps] object id);
  }
}
