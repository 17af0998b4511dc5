// Stand-in for the platform's mixin of an application host: a piece that a program hands its host to add to how it
// starts (the host's own work, not rebuilt: the mixins are only carried).
namespace JetBrains.Application.Env
{
  public interface IJetHostMixin
  {
  }
}
