/*
 * Runs CuiExports.handleCuis against the static host Application and checks the result code and
 * what ends up in the main customization file. Each test writes the main and enterprise menu files
 * into a temp directory, one partial name per line, and sets MENUNAME and ENTERPRISEMENU. It then
 * passes the file name "mytools", the group "MYTOOLS" and a path in that directory.
 */
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;
using Xunit;

// One class: the stand-in's system variables are static.
public class CuiExportsTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets its own directory and its files
	/// never collide.
	/// </summary>
	private readonly string dir_ = Directory.CreateTempSubdirectory().FullName;

	private string menu(string name, params string[] partials)
	{
		string path = Path.Combine(dir_, name);
		File.WriteAllLines(path, partials);
		return path;
	}

	private unsafe int handle(string mainMenu, string enterpriseMenu)
	{
		Application.SetSystemVariable("MENUNAME", mainMenu);
		Application.SetSystemVariable("ENTERPRISEMENU", enterpriseMenu);
		fixed (char* cuiFileName = "mytools", menuGroupName = "MYTOOLS", cuiPath = Path.Combine(dir_, "mytools.cuix"))
		{
			return CuiExports.handleCuis(cuiFileName, menuGroupName, cuiPath);
		}
	}

	/// <summary>
	/// The partials are read before the call, so a result of 0 together with an unchanged file
	/// shows that nothing was unloaded or loaded.
	/// </summary>
	private void assertNothingLoaded(string mainMenu, string enterpriseMenu)
	{
		string[] partials = File.ReadAllLines(mainMenu);
		Assert.Equal(0, handle(mainMenu, enterpriseMenu));
		Assert.Equal(partials, File.ReadAllLines(mainMenu));
	}

	[Fact]
	public void LoadsTheCuiInPlaceOfAStalePartial()
	{
		string mainMenu = menu("main.cuix", "/old/mytools_old.cuix", "other.cuix");
		Assert.Equal(0, handle(mainMenu, "."));
		// The stale "mytools_old" entry is gone, and the new path is appended after "other.cuix"
		// because LoadPartialMenu adds to the end of the list.
		Assert.Equal(new[] { "other.cuix", Path.Combine(dir_, "mytools.cuix") }, File.ReadAllLines(mainMenu));
	}

	[Fact]
	public void LoadsNothingWhenTheMainMenuHasThePartial()
	{
		assertNothingLoaded(menu("main.cuix", "/a/MyTools.cuix"), ".");
	}

	// The enterprise menu is named without its extension, as the host gives it.
	[Fact]
	public void LoadsNothingWhenTheEnterpriseMenuHasThePartial()
	{
		menu("enterprise.cuix", "/a/mytools.cuix");
		assertNothingLoaded(menu("main.cuix", "other.cuix"), Path.Combine(dir_, "enterprise"));
	}

	[Fact]
	public void LoadsNothingWhenTheMainMenuIsTheCui()
	{
		assertNothingLoaded(menu("mytools.cuix", "other.cuix"), ".");
	}

	[Fact]
	public void ReturnsMinusOneForAMissingMainMenu()
	{
		Assert.Equal(-1, handle(Path.Combine(dir_, "missing.cuix"), "."));
	}
}
