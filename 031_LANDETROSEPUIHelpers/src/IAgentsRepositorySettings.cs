/*
 * Declares a server address and local path, plus a Load method taking two paths.
 */
namespace LANDETRO.SEP.UI.Helpers
{
    public interface IAgentsRepositorySettings
    {
        string ServerAddress { get; }

        string LocalPath { get; }

        void Load(string filePath, string applicationPath);
    }
}
