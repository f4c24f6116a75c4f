/*
 * Carries health-check text, a type string and a Point. Copy makes a shallow clone in which the
 * Point, a struct, is copied by value.
 */
using System;
using System.Drawing;

namespace CommonLib.Control
{
    [Serializable]
    public class HealthcheckInfo : BaseCommand
    {
        public string m_strHealthInfo = "";
        public string m_type = "";
        public Point m_Loction = new Point();

        public HealthcheckInfo Copy()
        {
            return (HealthcheckInfo)this.MemberwiseClone();
        }
    }
}
