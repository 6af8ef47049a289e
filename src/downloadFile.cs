/*
 * Holds one update entry: a file name and its relative folder.
 */
namespace AutoUpdater
{
    class downloadFile
    {
        public string NAME;
        public string PATH;
        public downloadFile(string _name, string _path)
        {
            NAME = _name;
            PATH = _path;
}
    }
}
