/*
 * COM dispatch interface that Browser implements; the fixed DispIds are the member numbers
 * late-bound callers bind to.
 */
using System;
using System.Runtime.InteropServices;

namespace ValteMex.BrowserLib
{
    [Guid("E836BCEC-E552-4a8b-8193-BF63B29210D3"),
    InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IBrowser
    {
        [DispId(1)]
        void Browse(string url);
        [DispId(2)]
        void BrowseWithParams(string url, params string[] parameters);
        [DispId(3)]
        string GetDefaultBrowser();
    }
}
