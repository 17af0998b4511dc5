// Stand-in for the platform's kinds of settings folders by how long they are kept: one per product version (wave).
namespace JetBrains.Application.Configuration
{
  public enum HostFolderLifetime
  {
    PerWave
  }
}
