/*
 * Declares reading a main agent Version from a file path, checking file existence and copying
 * files.
 */
using System;

namespace LANDETRO.SEP.UI.Helpers
{
    public interface IAgentsVersions
    {
        Version GetMainAgentVersion(string filePath);

        bool FileExists(string filePath);

        void CopyFile(string source, string destination);
    }
}
