using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace OneTouch
{
	public class ShellIcon
	{
		public struct SHFILEINFO
		{
			public IntPtr hIcon;      // out: icon
			public IntPtr iIcon;      // out: icon index
			public uint dwAttributes; // out: SFGAO_ flags
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string szDisplayName; // out: display name (or path)
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
			public string szTypeName;  // out: type name
		}
		/// <summary>
		/// Screens 320 pixels tall or less get the large shell icon, taller screens the small one.
		/// </summary>
		public static System.Drawing.Icon GetAdjustedIcon(string fileName)
		{
			System.Drawing.Icon icon;
			if (Screen.PrimaryScreen.Bounds.Height <= 320)
			{
				icon = GetLargeIcon(fileName);
			}
			else
			{
				icon = GetSmallIcon(fileName);
			}
			return icon;
		 }
		private static System.Drawing.Icon GetSmallIcon(string fileName)
		{
			SHFILEINFO shinfo = new SHFILEINFO();
			Win32.SHGetFileInfo(fileName, 0, ref shinfo,
				(uint)Marshal.SizeOf(shinfo),
				Win32.SHGFI_ICON |
				Win32.SHGFI_SMALLICON);
			
			// Icon.FromHandle does not own the shell handle, so a copy is kept and the handle is
			// destroyed; the same steps are used in GetLargeIcon.
			System.Drawing.Icon icon = (System.Drawing.Icon)System.Drawing.Icon.FromHandle(shinfo.hIcon).Clone();

			Win32.DestroyIcon(shinfo.hIcon);

			return icon;
		}

		private static System.Drawing.Icon GetLargeIcon(string fileName)
		{
			SHFILEINFO shinfo = new SHFILEINFO();
			Win32.SHGetFileInfo(fileName, 0, ref shinfo,
				(uint)Marshal.SizeOf(shinfo),
				Win32.SHGFI_ICON |
				Win32.SHGFI_LARGEICON);
			
			System.Drawing.Icon icon = (System.Drawing.Icon)System.Drawing.Icon.FromHandle(shinfo.hIcon).Clone();
			
			Win32.DestroyIcon(shinfo.hIcon);

			return icon;
		}
	}
}
