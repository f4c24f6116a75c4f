/*
 * Describes camera masks in response messages. Each MaskRect pairs the original frame size with
 * the points of a polygon, and CameraMask holds a list of them. Copy is shallow, so a copy shares
 * the mask list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using CommonLib.Json;
using Newtonsoft.Json;

namespace CommonLib.Control
{
    [Serializable]
    public class MaskRect
    {
        [MessageDistributor(MessageType.Response)]
        public Size sizeOrg;
        [MessageDistributor(MessageType.Response)]
        public List<Point> m_lstPoints = new List<Point>();
    }

    [Serializable]
    public class CameraMask : BaseCommand
    {
        [MessageDistributor(MessageType.Response)]
        public List<MaskRect> m_ltMask = new List<MaskRect>();
        public CameraMask Copy()
        {
            return (CameraMask)this.MemberwiseClone();
        }
    }
}
