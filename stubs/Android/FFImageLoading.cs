// Stand-in for FFImageLoading's Android renderer, which no registry here serves; the app shows no
// cached image, so there is nothing to register.
namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        public static void Init(bool? enableFastRenderer) { }
    }
}
