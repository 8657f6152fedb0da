using System;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;

// Does the host's part: sets MENUNAME and ENTERPRISEMENU, calls the export as the native add-on
// would, then prints the result code and the main customization file's partials.
// Arguments: main menu file, enterprise menu file (or "."), CUI file name, menu group name, CUI path.
internal static class Program
{
	private static unsafe void Main(string[] args)
	{
		Application.SetSystemVariable("MENUNAME", args[0]);
		Application.SetSystemVariable("ENTERPRISEMENU", args[1]);
		fixed (char* cuiFileName = args[2], menuGroupName = args[3], cuiPath = args[4])
		{
			Console.WriteLine(CuiExports.handleCuis(cuiFileName, menuGroupName, cuiPath));
		}
		if (File.Exists(args[0]))
		{
			Console.Write(File.ReadAllText(args[0]));
		}
	}
}
