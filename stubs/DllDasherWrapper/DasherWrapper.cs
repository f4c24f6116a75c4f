// Stand-in for DllDasherWrapper, the product's wrapper around its native DASH packager.
// Plain: each frame it gets is appended as one line (time stamp, media type, frame kind) to
// <root dir prefix>/<camera uuid>/<media id>.frames. The frames of the manager bus carry no
// payload, so there are no media bytes to package.
using System.IO;
using CommonLib.IManager;

namespace DllDasherWrapper
{
    public class DasherWrapper
    {
        private string m_strRootDirPrefix = "";

        public void SetRootDirPrefix(string strRootDirPrefix)
        {
            m_strRootDirPrefix = strRootDirPrefix ?? "";
        }

        public int InputMedia(MediaObj MedObj)
        {
            string strDir = Path.Combine(m_strRootDirPrefix, MedObj.m_Uuid.ToString());
            Directory.CreateDirectory(strDir);
            using (StreamWriter writer = File.AppendText(Path.Combine(strDir, MedObj.m_nMediaID + ".frames")))
            {
                foreach (BaseFrame frame in MedObj.m_lstFrame)
                {
                    writer.WriteLine("{0}\t{1}\t{2}", frame.m_nTimeStamp, frame.nMediaType, frame.GetType().Name);
                }
            }
            return 0;
        }

        public void Destroy()
        {
        }
    }
}
