using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The zone of this model: the components that use its classes (part 015's data constants and marshallers) need it.
  /// </summary>
  public interface IRiderModelZone : IZone
  {
  }
}
