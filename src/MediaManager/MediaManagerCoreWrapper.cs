/*
 * Binds functions of a native library through P/Invoke, using their decorated native names, along
 * with shell32 calls. It builds a playlist reader and writer on top of them. The native playlist
 * calls are used in a fixed order. InitialPlaylist or CreatePlaylist comes first. Then
 * GetNextCatItem and GetNextItemByCat, or AddPlaylistItem and SavePlaylist, do the work.
 * ReleasePlaylist ends each sequence. GetAllItems turns a playlist into a map from category to
 * items, and SaveMP3Playlist writes one entry per music file. Folder opening and file property
 * dialogs are passed to the shell and the native library.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections.ObjectModel;
using System.IO;
using MediaManager.Media;

namespace MediaManager
{
	internal class MediaManagerCoreWrapper
	{
		/// <summary>
		/// The native side writes an ANSI path into the StringBuilder, so the caller must give it
		/// enough capacity.
		/// </summary>
		[DllImport("MediaManagerCore2.dll",
				EntryPoint = "?SelectDirectory@@YAHPAD@Z")]
		public static extern bool SelectDirectory([MarshalAs(UnmanagedType.LPStr)]StringBuilder strDir);

		[DllImport("MediaManagerCore2.dll",
				EntryPoint = "?GetUsbDevice@@YAHPAD@Z")]
		public static extern bool GetUsbInfo([MarshalAs(UnmanagedType.LPStr)]StringBuilder strDir);

		[DllImport("MediaManagerCore2.dll",
				EntryPoint = "?OpenFileProperty@@YAXPBD@Z")]
		public static extern void ShowFilePropertiesVC6(string Filename);

		[DllImport("MediaManagerCore2.dll",
						EntryPoint = "?SelectFile@@YAHPBD@Z")]
		public static extern bool SelectFile(string strFilter);

		[DllImport("MediaManagerCore2.dll",
						EntryPoint = "?GetNextFile@@YAHPADAAI@Z")]
		public static extern bool GetNextFile([MarshalAs(UnmanagedType.LPStr)]StringBuilder strPathname,
					out uint nIndex);

		[DllImport("MediaManagerCore2.dll",
						EntryPoint = "?InitialPlaylist@@YAHPBDD@Z")]
		public static extern bool InitialPlaylist(string strPathname, char chDrive);

		/// <summary>
		/// Writes the next category into the buffer. GetAllItems treats a false return as the end
		/// of the categories.
		/// </summary>
		[DllImport("MediaManagerCore2.dll",
						EntryPoint = "?GetNextCatItem@@YAHPADAAI@Z")]
		public static extern bool GetNextCatItem([MarshalAs(UnmanagedType.LPStr)]StringBuilder strItem,
			out uint nIndex);

		[DllImport("MediaManagerCore2.dll",
						EntryPoint = "?GetNextItemByCat@@YAHPBDPADAAI@Z")]
		public static extern bool GetNextItemByCat(string strCat,
			[MarshalAs(UnmanagedType.LPStr)]StringBuilder strCatItem,
			out uint nIndex);

		[DllImport("MediaManagerCore2.dll",
						EntryPoint = "?ReleasePlaylist@@YAXXZ")]
		public static extern void ReleasePlaylist();

		[DllImport("MediaManagerCore2.dll",
						EntryPoint = "?AddPlaylistItem@@YAHPBD0@Z")]
		public static extern bool AddPlaylistItem(string strCat, string strPathname);

		[DllImport("MediaManagerCore2.dll",
						EntryPoint = "?CreatePlaylist@@YAXPBDD@Z")]
		public static extern bool CreatePlaylist(string strName, char chDrive);

		[DllImport("MediaManagerCore2.dll",
						EntryPoint = "?SavePlaylist@@YAHXZ")]
		public static extern void SavePlaylist();
		/// <summary>
		/// If InitialPlaylist fails, the method returns at once. The dictionary is left untouched
		/// and ReleasePlaylist is not called.
		/// </summary>
		public static void GetAllItems(string strPathname, char chDrive, Dictionary<string, Collection<string>> CatItems)
		{
			if (!InitialPlaylist(strPathname, chDrive)) return;
			string val;
			// This 256-character buffer is handed to the native code and reused for every
			// category.
			StringBuilder strCat = new StringBuilder(256);
			uint n = 0;
			while (GetNextCatItem(strCat, out n))
			{
				val = strCat.ToString();

				Collection<string> strItems = new Collection<string>();

				uint n2 = 0;
				string subval;
				StringBuilder strItem = new StringBuilder(256);
				while (MediaManagerCoreWrapper.GetNextItemByCat(val, strItem, out n2))
				{
					subval = strItem.ToString();
					// Empty item strings are dropped, so a category may end up with an empty
					// collection.
					if (subval.Length != 0) strItems.Add(subval);
				}
				// Assigning through the indexer replaces any earlier list under the same category
				// name instead of throwing as Add would.
				CatItems[val] = strItems;
			}
			ReleasePlaylist();
		}
		/// <summary>
		/// strName picks the attribute that files each song under a category. For example, "Album"
		/// files every MusicFile under its own Album. Any name other than the four listed files all
		/// songs under strCat.
		/// </summary>
		public static void SaveMP3Playlist(string strName, char chDrive, string strCat, MediaCollection<MusicFile> Musics)
		{
			// The default getter ignores the file and returns the fixed category. It is replaced
			// only when strName matches a known attribute.
			GetMusicAttribute Getter = (MusicFile msf) => strCat;
			if ("Artist" == strName)
				Getter = (msf) => msf.Artist;
			if ("Album" == strName)
				Getter = (msf) => msf.Album;
			if ("Genre" == strName)
				Getter = (msf) => msf.Genre;
			if ("Composer" == strName)
				Getter = (msf) => msf.Composer;

			// The playlist has to be created before any items are added. It is saved after the
			// last item and released at the end.
			CreatePlaylist(strName, chDrive);
			foreach (MusicFile msf in Musics)
			{
				AddPlaylistItem(Getter(msf), msf.Location);
			}
			SavePlaylist();
			ReleasePlaylist();
		}

		/// <summary>
		/// Sequential layout keeps the field order that the shell expects when the struct is passed
		/// by reference.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public struct SHELLEXECUTEINFO
		{
			public int cbSize;
			public uint fMask;
			public IntPtr hwnd;
			public String lpVerb;
			public String lpFile;
			public String lpParameters;
			public String lpDirectory;
			public int nShow;
			public int hInstApp;
			public int lpIDList;
			public String lpClass;
			public int hkeyClass;
			public uint dwHotKey;
			public int hIcon;
			public int hProcess;
		};
		[DllImport("shell32.dll")]
		static extern bool ShellExecuteEx(ref SHELLEXECUTEINFO lpExecInfo);

		const int SW_SHOW = 5;
		const uint SEE_MASK_INVOKEIDLIST = 12;  // Causes the Properties Dialog to be displayed.

		[DllImport("shell32.dll")]
		static extern IntPtr ShellExecute(IntPtr hWnd, String lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);
		/// <summary>
		/// Property dialogs are opened through the native library, not through ShellExecuteEx.
		/// </summary>
		public static void ShowFileProperties(string Filename)
		{
			MediaManagerCoreWrapper.ShowFilePropertiesVC6(Filename);

		}

		/// <summary>
		/// Does nothing if the folder is missing. Otherwise it uses the shell's "open" verb with
		/// SW_SHOW and ignores the result.
		/// </summary>
		public static void OpenLocation(string strPath)
		{
			if (!Directory.Exists(strPath)) return;
			MediaManagerCoreWrapper.ShellExecute(IntPtr.Zero, "open", strPath, String.Empty, String.Empty, SW_SHOW);
		}
	}
}
