/*
 * FindWindowsWithText walks every top-level window through EnumWindows, with a callback that reads
 * each title and keeps the handles that match. Those handles can then be passed to RestoreWindow
 * and SetForegroundWindow.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

// Win32 calls that find other programs' windows and bring them forward; elsewhere no window is found.
public static class MSWindows
{
	/// <summary>
	/// ShowWindow's command for restoring a minimized or maximized window to its normal size.
	/// </summary>
	private const int SW_RESTORE = 9;

	private delegate bool EnumWindowsProc(IntPtr _hWnd, IntPtr _lParam);

	[DllImport("user32.dll")]
	private static extern bool EnumWindows(EnumWindowsProc _proc, IntPtr _lParam);

	[DllImport("user32.dll", CharSet = CharSet.Unicode)]
	private static extern int GetWindowText(IntPtr _hWnd, StringBuilder _text, int _maxCount);

	[DllImport("user32.dll")]
	private static extern bool ShowWindow(IntPtr _hWnd, int _cmdShow);

	[DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
	private static extern bool Win32SetForegroundWindow(IntPtr _hWnd);

	// Windows whose title contains _text.
	public static List<IntPtr> FindWindowsWithText(string _text)
	{
		List<IntPtr> windows = new List<IntPtr>();
		if (OperatingSystem.IsWindows())
		{
			EnumWindows(delegate (IntPtr _hWnd, IntPtr _lParam)
			{
				// The title is read into a 256-character buffer, so at most 255 characters of it
				// are matched.
				StringBuilder title = new StringBuilder(256);
				GetWindowText(_hWnd, title, title.Capacity);
				// Contains is ordinal and case-sensitive.
				if (title.ToString().Contains(_text))
				{
					windows.Add(_hWnd);
				}
				// Returning true keeps EnumWindows going, so every matching window is collected,
				// not just the first.
				return true;
			}, IntPtr.Zero);
		}
		return windows;
	}

	public static void RestoreWindow(IntPtr _hWnd)
	{
		ShowWindow(_hWnd, SW_RESTORE);
	}

	public static void SetForegroundWindow(IntPtr _hWnd)
	{
		Win32SetForegroundWindow(_hWnd);
	}
}
