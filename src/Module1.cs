using System;
using System.IO;
using System.Security;
using Autodesk.AutoCAD.Customization;
using MCCUIDll;

internal static class CuiExports
{
	/// <summary>
	/// Builds a managed string from the null-terminated UTF-16 buffer and turns the load result
	/// into 1 for success and 0 for failure, so a native caller can test it as an integer.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	public unsafe static int loadMenu(char* menuFile)
	{
		return Autodesk.AutoCAD.ApplicationServices.Application.LoadPartialMenu(new string(menuFile)) ? 1 : 0;
	}

	/// <summary>
	/// Works like loadMenu for unloading: 1 when the partial menu was unloaded, otherwise 0.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	public unsafe static int unloadMenu(char* menuFile)
	{
		return Autodesk.AutoCAD.ApplicationServices.Application.UnloadPartialMenu(new string(menuFile)) ? 1 : 0;
	}

	/// <summary>
	/// Copies the three buffers into a handler and returns its code: 0 when the check completed, -1
	/// when any exception occurred. The using block disposes the handler in both cases.
	/// </summary>
	internal unsafe static int handleCuis(char* cuiFileNameWOPath, char* menuGroupName, char* cuiPath)
	{
		using (CUIHandler cuiHandler = new CUIHandler(cuiFileNameWOPath, menuGroupName, cuiPath))
		{
			return cuiHandler.handle();
		}
	}
}
namespace MCCUIDll
{
	internal partial class CUIHandler : IDisposable
	{
		/// <summary>
		/// Compared against lowercased menu file names, so it only matches when it was passed in
		/// lower case.
		/// </summary>
		private string cuiFileName_;

		private string cuiMenuName_;

		private string cuiPath_;

		private string mainMenuName_;

		private string enterpriseMenuName_;

		private CustomizationSection mainCS_;

		private PartialCuiFileCollection mainPartialsCS_;

		private CustomizationSection enterpriseCS_;

		private PartialCuiFileCollection enterprisePartialsCS_;

		public unsafe CUIHandler(char* pCuiFileName, char* pCuiMenuName, char* pCuiPath)
		{
			cuiFileName_ = new string(pCuiFileName);
			cuiMenuName_ = new string(pCuiMenuName);
			cuiPath_ = new string(pCuiPath);
		}

		/// <summary>
		/// Menu names must be read before the sections are opened from them. loadBelviLixCUI is
		/// called only when neither the main nor the enterprise menu already holds the file. Every
		/// exception is swallowed and yields -1.
		/// </summary>
		public int handle()
		{
			int result = -1;
			try
			{
				getMenuNamesFromAcad();
				getCustomizationSections();
				if (!isCUILoaded(isMain: true) && !isCUILoaded(isMain: false))
				{
					loadBelviLixCUI();
				}
				result = 0;
			}
			catch (Exception)
			{
			}
			return result;
		}

		public bool isCUILoaded(bool isMain)
		{
			int index = 0;
			PartialCuiFileCollection partialCuiFileCollection;
			bool found;
			string menuName = (isMain ? mainMenuName_ : enterpriseMenuName_);
			// Returning here also keeps the code from reading the partial collection, which stays
			// null when no section was opened.
			if (string.IsNullOrEmpty(menuName))
			{
				return false;
			}
			// The menu itself counts as loaded when its file name contains the name, e.g.
			// "mytools" matches "C:\menus\mytools.cuix".
			if (Path.GetFileName(menuName).ToLower().Contains(cuiFileName_))
			{
				return true;
			}
			found = false;
			if (isMain)
			{
				partialCuiFileCollection = mainPartialsCS_;
			}
			else
			{
				partialCuiFileCollection = enterprisePartialsCS_;
			}
			int count = partialCuiFileCollection.Count;
			index = 0;
			while (index < count)
			{
				// Partials need an exact match on the name without its extension, so "mytools"
				// matches "MyTools.cuix" but not "mytools2.cuix".
				found = Path.GetFileNameWithoutExtension(partialCuiFileCollection.GetFileNameByIndex(index)).ToLower().Equals(cuiFileName_);
				index++;
				if (found)
				{
					break;
				}
			}
			return found;
		}

		private void getMenuNamesFromAcad()
		{
			mainMenuName_ = (string)Autodesk.AutoCAD.ApplicationServices.Application.GetSystemVariable("MENUNAME");
			enterpriseMenuName_ = (string)Autodesk.AutoCAD.ApplicationServices.Application.GetSystemVariable("ENTERPRISEMENU");
			mainMenuName_ = getFixedMenuName(mainMenuName_);
			enterpriseMenuName_ = getFixedMenuName(enterpriseMenuName_);
		}

		private string getFixedMenuName(string menuName)
		{
			// "." stands for no menu and becomes empty. A name without an extension gets ".cuix",
			// so "acad" becomes "acad.cuix". A null value throws at Equals, which handle reports
			// as -1.
			if (menuName.Equals("."))
			{
				menuName = "";
			}
			string extension = Path.GetExtension(menuName);
			if (!string.IsNullOrEmpty(menuName) && string.IsNullOrEmpty(extension))
			{
				menuName += ".cuix";
			}
			return menuName;
		}

		private void getCustomizationSections()
		{
			// Each section is opened only for a non-empty name; otherwise its fields stay null.
			if (!string.IsNullOrEmpty(mainMenuName_))
			{
				mainCS_ = new CustomizationSection(mainMenuName_);
				mainPartialsCS_ = mainCS_.PartialCuiFiles;
			}
			if (!string.IsNullOrEmpty(enterpriseMenuName_))
			{
				enterpriseCS_ = new CustomizationSection(enterpriseMenuName_);
				enterprisePartialsCS_ = enterpriseCS_.PartialCuiFiles;
			}
		}

		private void removePartialMenu(bool fromMainCUI)
		{
			int index;
			string partialFile = null;
			CustomizationSection customizationSection;
			if (fromMainCUI)
			{
				customizationSection = mainCS_;
			}
			else
			{
				customizationSection = enterpriseCS_;
			}
			PartialCuiFileCollection partialCuiFileCollection;
			if (fromMainCUI)
			{
				partialCuiFileCollection = mainPartialsCS_;
			}
			else
			{
				partialCuiFileCollection = enterprisePartialsCS_;
			}
			string fileName;
			// A NullReferenceException, such as when the chosen section was never opened, is
			// swallowed and nothing is removed.
			try
			{
				int count = partialCuiFileCollection.Count;
				index = 0;
				// Takes the first partial whose file name contains the name, and the loop ends as
				// soon as one is found.
				while (string.IsNullOrEmpty(partialFile) && index < count)
				{
					fileName = partialCuiFileCollection.GetFileNameByIndex(index);
					if (Path.GetFileName(fileName).ToLower().Contains(cuiFileName_))
					{
						partialFile = fileName;
					}
					index++;
				}
				if (!string.IsNullOrEmpty(partialFile))
				{
					// The removal is marked as a modification and then saved to the main or
					// enterprise file.
					customizationSection.PartialCuiFiles.Remove(partialFile);
					customizationSection.SetIsModified();
					customizationSection.Save();
				}
			}
			catch (NullReferenceException)
			{
			}
		}

		/// <summary>
		/// Holds no resources to release; Dispose lets callers wrap the handler in a using block.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
