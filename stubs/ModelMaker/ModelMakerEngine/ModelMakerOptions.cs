// Stand-in for the host program's options.
namespace ModelMakerEngine
{
    public static class ModelMakerOptions
    {
        public static bool AutoCreatePreviewForNewModel { get; set; }
    }
}
