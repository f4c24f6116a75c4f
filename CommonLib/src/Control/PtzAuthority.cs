/*
 * Carries a PTZ authority result code, set to NOERR on construction.
 */
using System;

namespace CommonLib.Control
{
    [Serializable]
    public class PtzAuthority :BaseCommand
    {
        public RES_CODE m_resCode;

        public PtzAuthority()
        {
            m_resCode = RES_CODE.NOERR;
        } 
    }
}
