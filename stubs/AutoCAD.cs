// A plain stand-in for AutoCAD, the host that loads this plug-in: its system variables, its
// partial-menu load and unload, and a customization file read as plain text, one partial
// customization file name a line. Only the members that the plug-in, the example and the tests call.
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.Customization;

namespace Autodesk.AutoCAD.ApplicationServices
{
	public static class Application
	{
		private static readonly Dictionary<string, object> variables_ = new Dictionary<string, object>();

		public static object GetSystemVariable(string name)
		{
			variables_.TryGetValue(name, out object value);
			return value;
		}

		public static void SetSystemVariable(string name, object value)
		{
			variables_[name] = value;
		}

		// Both add to, or remove from, the partials of the main customization file that MENUNAME
		// names, and save it.
		public static bool LoadPartialMenu(string menuFile)
		{
			CustomizationSection section = new CustomizationSection((string)GetSystemVariable("MENUNAME"));
			section.PartialCuiFiles.Add(menuFile);
			section.SetIsModified();
			section.Save();
			return true;
		}

		public static bool UnloadPartialMenu(string menuFile)
		{
			CustomizationSection section = new CustomizationSection((string)GetSystemVariable("MENUNAME"));
			string name = Path.GetFileNameWithoutExtension(menuFile);
			if (section.PartialCuiFiles.RemoveAll(partial => string.Equals(Path.GetFileNameWithoutExtension(partial), name, StringComparison.OrdinalIgnoreCase)) == 0)
			{
				return false;
			}
			section.SetIsModified();
			section.Save();
			return true;
		}
	}
}

namespace Autodesk.AutoCAD.Customization
{
	public class CustomizationSection
	{
		private readonly string fileName_;

		private bool isModified_;

		public CustomizationSection(string fileName)
		{
			fileName_ = fileName;
			PartialCuiFiles = new PartialCuiFileCollection();
			PartialCuiFiles.AddRange(File.ReadAllLines(fileName));
		}

		public PartialCuiFileCollection PartialCuiFiles { get; }

		public void SetIsModified()
		{
			isModified_ = true;
		}

		// Only a section marked modified is written back.
		public void Save()
		{
			if (isModified_)
			{
				File.WriteAllLines(fileName_, PartialCuiFiles);
			}
		}
	}

	public class PartialCuiFileCollection : List<string>
	{
		public string GetFileNameByIndex(int index)
		{
			return this[index];
		}
	}
}
