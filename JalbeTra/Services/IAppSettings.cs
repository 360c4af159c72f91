namespace JalbeTra.Services
{
    /// <summary>
    /// Where the claims API is.
    /// </summary>
    public interface IAppSettings
    {
        string CCApiUrl { get; }
    }
}
