/*
 * Plain record of one media subscription: media and screen IDs, requesting manager, listen flag
 * and callback.
 */
using CommonLib;
using CommonLib.IManager;

namespace DllSystemMan
{
    class MediaToken
    {
        public uint m_nMediaID;
        public MAN_TYPE m_nReqMan;
        public bool m_bListen;
        public DeleOnMedia D_OnMedia;
        public uint m_nScreenID;
    }
}
