/*
 * Pairs a manager type with a show-or-hide flag.
 */
using System;

namespace CommonLib.Control
{
    [Serializable]
    public class ShowViewer : BaseCommand
    {
        public MAN_TYPE m_nManType;
        public bool m_bShow;

        public ShowViewer()
        {
            
        }
    }
}
