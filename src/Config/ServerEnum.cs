namespace BrariRa.Config
{
    /// <summary>
    /// The API server a repository talks to; each repository's constructor picks its base URL
    /// from it.
    /// </summary>
    public enum ServerEnum
    {
        Production,
        Development,
        Staging,
        Beta
    }
}
