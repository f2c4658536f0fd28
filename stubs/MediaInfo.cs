// Stand-in for MediaInfoLib, MediaArea's C# binding of MediaInfo, which NuGet does not serve: a
// small binding over Debian's libmediainfo0v5 (libmediainfo.so.0), with only the members that
// Video.ReadVideoTags calls. The MediaInfoA_* functions take and give UTF-8 strings.
using System;
using System.Runtime.InteropServices;

namespace MediaInfoLib
{
    public enum StreamKind
    {
        General
    }

    public class MediaInfo
    {
        private const string Library = "libmediainfo.so.0";
        // MediaInfo's kinds of info and search: the value as text, found by the parameter's name.
        private const int InfoText = 1;
        private const int InfoName = 0;

        [DllImport(Library)]
        private static extern IntPtr MediaInfoA_New();
        [DllImport(Library)]
        private static extern UIntPtr MediaInfoA_Open(IntPtr handle,
            [MarshalAs(UnmanagedType.LPUTF8Str)] string fileName);
        [DllImport(Library)]
        private static extern IntPtr MediaInfoA_Get(IntPtr handle, int streamKind, UIntPtr streamNumber,
            [MarshalAs(UnmanagedType.LPUTF8Str)] string parameter, int kindOfInfo, int kindOfSearch);
        [DllImport(Library)]
        private static extern void MediaInfoA_Close(IntPtr handle);
        [DllImport(Library)]
        private static extern void MediaInfoA_Delete(IntPtr handle);

        private IntPtr m_Handle;

        public MediaInfo()
        {
            m_Handle = MediaInfoA_New();
        }

        ~MediaInfo()
        {
            MediaInfoA_Delete(m_Handle);
        }

        /// <summary>
        /// Returns 1 when the file was read, 0 when it could not be.
        /// </summary>
        public int Open(string fileName)
        {
            return ((int)MediaInfoA_Open(m_Handle, fileName));
        }

        /// <summary>
        /// An unknown parameter or a file that was not read gives "".
        /// </summary>
        public string Get(StreamKind streamKind, int streamNumber, string parameter)
        {
            return (Marshal.PtrToStringUTF8(MediaInfoA_Get(m_Handle, (int)streamKind, (UIntPtr)streamNumber,
                parameter, InfoText, InfoName)));
        }

        public void Close()
        {
            MediaInfoA_Close(m_Handle);
        }
    }
}
