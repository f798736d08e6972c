using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("TalleZo")]
[assembly: AssemblyDescription("Sends scanned items waiting in the Pending folder")]
[assembly: AssemblyCompany("TalleZo")]
[assembly: AssemblyProduct("TalleZo")]
[assembly: AssemblyCopyright("Copyright © 2014-2026")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
[assembly: InternalsVisibleTo("TalleZo.Tests")]
