using System;
using System.IO;

namespace Sage.Configuration
{
	/// <summary>
	/// resolves against the application's base directory, not the current working directory
	/// </summary>
	public class Paths
	{
		//full path of an assembly's file in the application's directory
		public static string AssemblyFullPath(string assemblyName)
		{
			//names can hold dots, so always add the extension
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assemblyName + ".dll");
		}
	}
}
