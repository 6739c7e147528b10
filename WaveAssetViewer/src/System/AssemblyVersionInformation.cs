using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle (System.AssemblyVersionInformation.AssemblyTitle)]
[assembly: AssemblyCompany (System.AssemblyVersionInformation.AssemblyCompany)]
[assembly: AssemblyCopyright (System.AssemblyVersionInformation.AssemblyCopyright)]
[assembly: AssemblyTrademark ("")]
[assembly: AssemblyCulture ("")]


[assembly : ComVisible (System.AssemblyVersionInformation.ComVisible)]

[assembly : AssemblyVersion (System.AssemblyVersionInformation.AssemblyVersion)]

namespace System {
    /// <summary>
    /// The values are const because attribute arguments must be compile-time constants, and the
    /// class is internal, so only this assembly can read it.
    /// </summary>
    internal static class AssemblyVersionInformation {
        internal const string AssemblyTitle = "WaveAssetViewer Linux";
        internal const string AssemblyCompany = "Wave Engine";
        internal const string AssemblyDescription = "Linux";
        internal const string AssemblyCopyright = "Copyright (c) Wave Engine 2018";
        internal const string Guid = "52da38c8-50b3-11e5-885d-feff819cdc9f";
        internal const bool ComVisible = false;

        /// <summary>
        /// Four-part major.minor.build.revision version that the runtime uses when binding to this
        /// assembly.
        /// </summary>
        internal const string AssemblyVersion = "2.5.0.125";        
    }
}
