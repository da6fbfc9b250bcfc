using System.Drawing;
using System.Runtime.InteropServices;

namespace beltaRia
{
	/// <summary>
	/// Gets 16x16 icons for various file types.
	/// </summary>
	public class IconReader
	{
		public enum FolderType
		{
			Open,
			Closed
		}

		public enum IconSize
		{
			Large,
			Small
		}

		public IconReader()
		{
		}

		/// <summary>
		/// The caller owns the returned Icon and should dispose it; the shell's native handle is
		/// destroyed here.
		/// </summary>
		public static Icon GetFileIcon(string name, IconSize size, bool linkOverlay)
		{
			Shell32.SHFILEINFO shfi = new Shell32.SHFILEINFO();

			// With overlay and small size the flags become 0x110 | 0x8000 + 0x1 = 0x8111.
			uint flags = 0x000000100 | 0x000000010;

			if (linkOverlay) 
				flags |= 0x000008000;

			if (IconSize.Small == size)
				flags += 0x000000001; // include the small icon flag
			else
				flags += 0; // include the large icon flag

			// Get the folder icon
			Shell32.SHGetFileInfo(name, 0x00000080,
				ref shfi, (uint)Marshal.SizeOf(shfi), flags);

			// The clone must come first, because the copy taken from FromHandle would otherwise
			// refer to a destroyed handle.
			Icon icon = (Icon)System.Drawing.Icon.FromHandle(shfi.hIcon).Clone(); // Get a copy that doesn't use the original handle
			User32.DestroyIcon (shfi.hIcon); // Clean up native icon to prevent resource leak

			return icon;
		}


		/// <summary>
		/// The state and size bits are distinct, so += works like |=; Open and Small give 0x110 +
		/// 0x2 + 0x1 = 0x113.
		/// </summary>
		public static Icon GetFolderIcon(IconSize size, FolderType folderType)
		{
			uint flags = 0x000000100 | 0x000000010;;

			if (FolderType.Open == folderType)
				flags += 0x000000002;// Shell32.SHGFI_OPENICON;

			if (IconSize.Small == size)
				flags += 0x000000001;// Shell32.SHGFI_SMALLICON;
			else
				flags += 0;

			Shell32.SHFILEINFO shfi = new Shell32.SHFILEINFO();

			Shell32.SHGetFileInfo(null,
				0x000000010,
				ref shfi,
				(uint)Marshal.SizeOf(shfi),
				flags);

			// Now return the icon
			Icon icon = System.Drawing.Icon.FromHandle(shfi.hIcon);
			icon = (Icon)System.Drawing.Icon.FromHandle(shfi.hIcon).Clone(); // Get a copy that doesn't use the original handle
			User32.DestroyIcon (shfi.hIcon); // Clean up native icon to prevent resource leak

			return icon;
		}
	}
}
