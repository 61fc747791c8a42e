/*
 * Exposes StatStorage.Write(appName, evnt) to COM through IStatStorage, with the same collection
 * check and micro-tool filter.
 */
using System;
using System.Runtime.InteropServices;
using ValteMex.Net.ApplicationImprovementProgram;

namespace ValteMex.Net.ApplicationImprovementProgramLibrary
{
    [ComVisible(true)]
    [Guid("824E0349-C443-4198-B199-37B915AA83B3")]
    public class StatStorageWrapper : IStatStorage
    {
        public void Write(string appName, string evnt)
        {
            StatStorage.Write(appName, evnt);
        }
    }
}
