// Stand-in for WMFSDKWrapper, the managed face of the Windows Media Format SDK, a Windows component:
// its metadata editor reads the file's tags with TagLibSharp and answers GetAttributeByName as the
// SDK does. Only the members that WMFMetadataReader.MetaDataReader calls are here.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace WMFSDKWrapper
{
    public enum WMT_ATTR_DATATYPE
    {
        WMT_TYPE_DWORD = 0,
        WMT_TYPE_STRING = 1,
        WMT_TYPE_BINARY = 2,
        WMT_TYPE_BOOL = 3,
        WMT_TYPE_QWORD = 4,
        WMT_TYPE_WORD = 5
    }

    public interface IWMMetadataEditor
    {
        void Open(string pwszFilename);
        void Close();
    }

    public interface IWMHeaderInfo3
    {
        void GetAttributeByName(ref ushort pwStreamNum, string pszName, out WMT_ATTR_DATATYPE pType,
            byte[] pValue, ref ushort pcbLength);
    }

    public static class WMFSDKFunctions
    {
        public static void WMCreateEditor(out IWMMetadataEditor ppEditor)
        {
            ppEditor = new MetadataEditor();
        }
    }

    internal sealed class MetadataEditor : IWMMetadataEditor, IWMHeaderInfo3
    {
        // The SDK's errors for an attribute the header lacks and for a buffer that is too small.
        private const int ASF_E_NOTFOUND = unchecked((int)0xC00D07F0);
        private const int ASF_E_BUFFERTOOSMALL = unchecked((int)0xC00D07D2);

        private TagLib.File m_File;

        public void Open(string pwszFilename)
        {
            m_File = TagLib.File.Create(pwszFilename);
        }

        public void Close()
        {
            m_File.Dispose();
        }

        /// <summary>
        /// With a null buffer only the length is given; otherwise the buffer is filled. Strings are
        /// UTF-16LE with the terminating null, Duration a QWORD of 100-ns ticks.
        /// </summary>
        public void GetAttributeByName(ref ushort pwStreamNum, string pszName, out WMT_ATTR_DATATYPE pType,
            byte[] pValue, ref ushort pcbLength)
        {
            byte[] value;
            if ("Duration" == pszName)
            {
                pType = WMT_ATTR_DATATYPE.WMT_TYPE_QWORD;
                value = BitConverter.GetBytes((ulong)m_File.Properties.Duration.Ticks);
            }
            else
            {
                string text = null;
                switch (pszName)
                {
                    case "Title":
                        text = m_File.Tag.Title;
                        break;
                    case "Author":
                        text = m_File.Tag.JoinedPerformers;
                        break;
                    case "WM/AlbumTitle":
                        text = m_File.Tag.Album;
                        break;
                    case "WM/Genre":
                        text = m_File.Tag.JoinedGenres;
                        break;
                    case "WM/Composer":
                        text = m_File.Tag.JoinedComposers;
                        break;
                }
                if (String.IsNullOrEmpty(text))
                    throw new COMException(pszName, ASF_E_NOTFOUND);
                pType = WMT_ATTR_DATATYPE.WMT_TYPE_STRING;
                value = Encoding.Unicode.GetBytes(text + "\0");
            }
            if (null != pValue)
            {
                if (pValue.Length < value.Length)
                    throw new COMException(pszName, ASF_E_BUFFERTOOSMALL);
                Array.Copy(value, pValue, value.Length);
            }
            pcbLength = (ushort)value.Length;
        }
    }
}
