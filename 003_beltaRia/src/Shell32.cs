using System;
using System.Runtime.InteropServices;

namespace beltaRia
{
	public class Shell32
	{
		public const int MAX_PATH = 256;

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public struct SHFILEINFO
		{
			public IntPtr hIcon;
			public int iIcon;
			public uint dwAttributes;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
			public string szDisplayName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
			public string szTypeName;
		}

		/// <summary>
		/// Fills psfi with the icon and names of the file or folder pszPath, as uFlags asks.
		/// </summary>
		[DllImport("Shell32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes,
			ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);
	}
}
