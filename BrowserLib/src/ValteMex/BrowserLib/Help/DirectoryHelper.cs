/*
 * Works out three folder paths once, in the static constructor: the application base folder, the
 * user's documents folder and a Toolset folder inside it.
 */
using System;
using System.IO;

namespace ValteMex.BrowserLib
{
    static class DirectoryHelper
    {
        static private string _exeLocation;
        static private string _myDocsLocation;
        static private string _toolsetDocumentDirectory;

        /// <summary>
        /// Runs once before any member is used, so the paths stay fixed for the life of the
        /// application domain.
        /// </summary>
        static DirectoryHelper()
        {
            _exeLocation = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            _myDocsLocation = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            _toolsetDocumentDirectory = Path.Combine(_myDocsLocation, "Toolset");
        }

        static public string ExeLocation
        {
            get { return _exeLocation; }
        }

        static public string MyDocumentsLocation
        {
            get { return _myDocsLocation; }
        }

        static public string ToolsetDocumentsDirectory
        {
            get { return _toolsetDocumentDirectory; }
        }

        /// <summary>
        /// Creates the folder only when it is missing; CreateDirectory also creates any missing
        /// parent folders.
        /// </summary>
        static public void EnsureDirectoryExists(string path)
        {
            if(!Directory.Exists(path))
                Directory.CreateDirectory(path);
        }
    }
}
