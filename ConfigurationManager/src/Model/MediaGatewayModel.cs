using CommonLib;

namespace ConfigurationManager.Model
{
    /// <summary>
    /// Editing model of a media gateway's connection page.
    /// </summary>
    public class MediaGatewayModel : UnitModel
    {
        public MediaGatewayModel(BaseUnit unit)
            : base(unit)
        {
        }
    }
}
