// Stand-in for the product's registrar of the inspection window's contents: it shows a descriptor's results.
namespace JetBrains.MelbeTra.Feature.Services.InspectThis
{
  public interface IInspectionWindowRegistrar
  {
    void ShowContent(IInspectionResultDescriptor descriptor);
  }
}
