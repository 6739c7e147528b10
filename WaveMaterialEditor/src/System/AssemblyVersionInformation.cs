using System;

namespace System
{
    /// <summary>
    /// Constants feeding the assembly attributes. Guid identifies the type library if the assembly
    /// is exposed to COM.
    /// </summary>
    internal static class AssemblyVersionInformation
    {
        internal const string AssemblyTitle = "WaveMaterialEditor.GTK Linux";
        internal const string AssemblyCompany = "Wave Engine";
        internal const string AssemblyDescription = "Linux";
        internal const Boolean ComVisible = false;
        internal const string AssemblyCopyright = "Copyright (c) Wave Engine 2018";
        internal const string Guid = "2045b3f9-ea2a-4cdf-8588-a45c5bda8878";
        internal const string AssemblyVersion = "2.5.0.125";
    }
}
