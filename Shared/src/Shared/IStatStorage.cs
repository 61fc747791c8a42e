/*
 * Declares a COM-visible interface with a fixed GUID for writing one event under an application
 * name.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;


namespace ValteMex.Net.ApplicationImprovementProgramLibrary
{
    [ComVisible(true)]
    [Guid("A50D6E74-4461-4a7b-9CD8-DAF4BE7F945C")]
    public interface IStatStorage
    {
        void Write(string appName, string evnt);
    }
}
