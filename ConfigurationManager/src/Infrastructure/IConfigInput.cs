using CommonLib;
using CommonLib.IManager;

namespace ConfigurationManager.Infrastructure
{
    /// <summary>
    /// The configuration manager's port towards one manager type; answers and events come back
    /// to the manager that owns it.
    /// </summary>
    public class IConfigInput : IManInput
    {
        public IConfigInput(BaseMan baseMan, MAN_TYPE nDestManType)
        {
            m_nManType = baseMan.m_nManType;
            m_nDestManType = nDestManType;
            m_BaseMan = baseMan;
        }
    }
}
