// Stand-in for the product's options of how an occurrence is shown in a result browser or a popup: which icons, how its
// container, its place and its text are shown.
namespace JetBrains.MelbeTra.Feature.Services.Occurrences
{
  public class OccurrencePresentationOptions
  {
    public IconDisplayStyle IconDisplayStyle { get; set; }

    public ContainerDisplayStyle ContainerStyle { get; set; }

    public GlobalLocationStyle LocationStyle { get; set; }

    public TextDisplayStyle TextDisplayStyle { get; set; }
  }
}
