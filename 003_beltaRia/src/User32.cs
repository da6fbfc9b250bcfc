/*
 * Declares the native DestroyIcon call, which frees an icon handle.
 */
using System;
using System.Runtime.InteropServices;

namespace beltaRia
{
	public class User32
	{
		[DllImport("User32.dll")]
		public static extern int DestroyIcon(IntPtr hIcon);
	}
}
