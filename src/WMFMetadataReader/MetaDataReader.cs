/*
 * Reads named attributes from a media file header through a Windows Media metadata editor and
 * turns string and 64-bit values into text. Open must come first, since it creates the editor that
 * GetFieldByName and Close use; GetFieldByName asks for each attribute twice, once for its size
 * and once for its bytes.
 */
using System;
using WMFSDKWrapper;

namespace WMFMetadataReader
{
    public class MetaDataReader
    {
        private IWMMetadataEditor MetadataEditor;

        /// <summary>
        /// Before Open, MetadataEditor is null: Close then throws, while GetFieldByName catches the
        /// failure and returns an empty string.
        /// </summary>
        public void Open(string fileName)
        {
            WMFSDKFunctions.WMCreateEditor(out MetadataEditor);
            MetadataEditor.Open(fileName);
        }

        public void Close()
        {
            MetadataEditor.Close();
        }

        /// <summary>
        /// The disposal methods release nothing, so Close is the only step that closes the editor.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~MetaDataReader()
        {
            Dispose(false);
        }


        /**
         * get declared field by name
         */
        private IWMHeaderInfo3 HeaderInfo3=null;
        public string GetFieldByName(string attrName)
        {
            string attrValue = "";
            // Any failure, such as a missing attribute, is swallowed and the caller gets whatever
            // attrValue holds, normally an empty string.
            try
            {
                // Stream number 0 asks for the attribute at file level rather than for a single
                // stream.
                ushort pwStreamNum = 0;
                WMT_ATTR_DATATYPE pType;
                byte[] pValue = null;
                ushort pdwSize = 0;
                HeaderInfo3 = (IWMHeaderInfo3)MetadataEditor;
                // The first call passes no buffer so pdwSize receives the needed byte count; the
                // second fills a buffer of exactly that size.
                HeaderInfo3.GetAttributeByName(ref pwStreamNum, attrName, out pType, pValue, ref pdwSize);
                pValue = new byte[pdwSize];
                HeaderInfo3.GetAttributeByName(ref pwStreamNum, attrName, out pType, pValue, ref pdwSize);

                // Only string and 64-bit types yield text; word, dword, binary, bool and other
                // types leave the empty string.
                switch (pType)
                {
                    case WMT_ATTR_DATATYPE.WMT_TYPE_DWORD:
                        break;
                    case WMT_ATTR_DATATYPE.WMT_TYPE_WORD:
                        break;
                    case WMT_ATTR_DATATYPE.WMT_TYPE_STRING:
                        attrValue = ConvertAttrToString(pValue, pdwSize);
                        break;
                    case WMT_ATTR_DATATYPE.WMT_TYPE_BINARY:
                        break;
                    case WMT_ATTR_DATATYPE.WMT_TYPE_QWORD:
                        {
                            // The value is taken as 100-nanosecond ticks: 12,345,678,901 ticks
                            // gives 00:20:34.5678901, cut at the last dot to 00:20:34; zero stays
                            // empty.
                            ulong time = BitConverter.ToUInt64(pValue, 0);
                            if (0 != time)
                            {
                                TimeSpan timespan = new TimeSpan((long)time);
                                attrValue = timespan.ToString();
                                int index = attrValue.LastIndexOf(".");
                                // A whole-second value has no dot, so Substring throws here, but
                                // attrValue already holds the full text, e.g. 00:20:34, and that
                                // is returned.
                                attrValue = attrValue.Substring(0, index);
                            }
                        }
                        break;
                    case WMT_ATTR_DATATYPE.WMT_TYPE_BOOL:
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
            }
            return attrValue;
        }

        /// <summary>
        /// Bytes are read as two-byte UTF-16 characters in machine order, or big-endian after an FE FF
        /// byte-order mark; a mark itself is not returned. The loop stops two bytes
        /// short of the end, dropping the terminator, so 48 00 69 00 00 00 becomes "Hi".
        /// </summary>
        private string ConvertAttrToString(byte[] pbValue, ushort dwValueLen)
        {
            string retString = "";
            if (0 == dwValueLen)
            {
                retString = "";
            }
            else if (0xFE == pbValue[0] && 0xFF == pbValue[1])
            {
                if (4 <= dwValueLen)
                {
                    // Bytes combine high byte first, so FE FF 00 48 00 69 00 00 gives Hi.
                    for (int i = 2; i < pbValue.Length-2; i += 2)
                    {
                        retString += (char)((pbValue[i] << 8) | pbValue[i + 1]);
                    }
                }
            }
            else if (0xFF == pbValue[0] && 0xFE == pbValue[1])
            {
                if (4 <= dwValueLen)
                {
                    for (int i = 2; i < pbValue.Length-2; i += 2)
                    {
                        retString += BitConverter.ToChar(pbValue, i);
                    }
                }
            }
            else
            {
                retString = "";
                if (2 <= dwValueLen)
                {
                    // Without a mark, decoding also stops at the first 00 00 pair, so on a
                    // little-endian machine 41 00 00 00 42 00 00 00 gives A.
                    for (int i = 0; i < pbValue.Length - 2; i += 2)
                    {
                        if(pbValue[i]==0x00 && pbValue[i+1]==0x00)
                            break;
                        retString += BitConverter.ToChar(pbValue, i);
                    }
                }
            }
            return retString;
        }
    }
}
