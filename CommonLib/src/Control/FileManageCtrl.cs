/*
 * Carries a list of file entries. Each entry has an index, a path, a name, a file type that
 * defaults to GOOGLE_MAP, and a query string appended to the relative path. There is no Copy
 * method.
 */
using System;
using System.Collections.Generic;
using CommonLib.Json;

namespace CommonLib.Control
{
    [Serializable]
    public class FileManageCtrl : BaseCommand
    {
        public List<FileItem> m_lstFile = new List<FileItem>();
        public class FileItem
        {
            public uint m_nIndex;
            public string m_strFilePath        = "";
            public string m_strFileName        = "";
            public FILE_TYPE m_nFileType        = FILE_TYPE.GOOGLE_MAP;
            // 상대경로에 추가되는 질의문자열
            public string m_strQueryString = "";
        }
        public FileManageCtrl() { }
    }

}
