#region Using Statements
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;

#endregion

// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly:AssemblyTitle("ColonyDefense")]
[assembly: InternalsVisibleTo("ColonyDefense.Tests")]
