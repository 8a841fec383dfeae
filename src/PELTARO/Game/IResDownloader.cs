namespace PELTARO.Game
{
    /// <summary>
    /// A loader that can fetch its asset bundles from a web server before loading.
    /// </summary>
    public interface IResDownloader
    {
    }
}
