namespace MCCUIDll
{
	internal partial class CUIHandler
	{
		// Neither menu carries the file: a stale partial is removed from each menu, the menu group is
		// unloaded, and the CUI file is loaded from the path the caller passed.
		private unsafe void loadBelviLixCUI()
		{
			removePartialMenu(fromMainCUI: true);
			removePartialMenu(fromMainCUI: false);
			fixed (char* menuGroupName = cuiMenuName_)
			{
				CuiExports.unloadMenu(menuGroupName);
			}
			fixed (char* menuFile = cuiPath_)
			{
				CuiExports.loadMenu(menuFile);
			}
		}
	}
}
