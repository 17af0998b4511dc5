// Stand-in for the commercial code editor's base of a provider of taggers of a kind, which a language holds.
namespace ActiproSoftware.Text.Tagging.Implementation
{
  public abstract class TaggerProviderBase<TTagger>
  {
  }
}
