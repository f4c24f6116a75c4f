using System;
using System.Collections.Generic;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Json;
using Newtonsoft.Json;

namespace CommonLibExample
{
    /// <summary>
    /// Sends a camera as one message type and reads it back by its TypeName, then loads a site, a
    /// recorder and its cameras into a DataCenter in the wrong order and prints the tree it built.
    /// </summary>
    class Program
    {
        static void Main()
        {
            //-- JSON: only the members tagged for the message type go out
            Camera camera = new Camera(Guid.NewGuid(), Guid.NewGuid());
            camera.m_strShortCut = "101";
            camera.SetVideoProfile(PROFILE_TYPE.LARGE, 3);
            camera.NetInfo.SetAddress(ADDRESS_TYPE.TCP, "192.168.0.31");

            foreach (MessageType type in new[] { MessageType.LinkInformation, MessageType.Configuration })
            {
                // The converter only reads, so it goes on the reading side alone.
                JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new JsonContractResolver(type) };
                string strJson = JsonConvert.SerializeObject(camera, settings);
                Console.WriteLine("{0}: {1}", type, strJson);

                settings.Converters.Add(new JsonObjectConverter());
                BaseObj back = JsonConvert.DeserializeObject<BaseObj>(strJson, settings);
                Camera backCamera = back as Camera;
                Console.WriteLine("  read back as {0}, uuid {1}, shortcut '{2}', address '{3}'", back.GetType().Name, back.Uuid,
                    backCamera.m_strShortCut, backCamera.NetInfo.GetAddress(ADDRESS_TYPE.TCP));
            }

            //-- DataCenter: children may arrive before their parents
            DataCenter dataCenter = new DataCenter();
            Guid siteId = Guid.NewGuid(), recorderId = Guid.NewGuid();
            List<BaseUnit> lstUnit = new List<BaseUnit>
            {
                new Camera(Guid.NewGuid(), recorderId),
                new Camera(Guid.NewGuid(), recorderId),
                new Recorder(recorderId, siteId, RECORDER_TYPE.NONE),
                new Site(siteId, Guid.Empty),
            };
            dataCenter.AddChannels(ref lstUnit);

            Console.WriteLine();
            Console.WriteLine("Tree under the site:");
            foreach (BaseUnit unit in dataCenter.GetChannelWithSubChannels(siteId))
            {
                int nDepth = 0;
                for (Guid parent = unit.ParentUuid; dataCenter.GetChannel(parent) != null; parent = dataCenter.GetParentUuid(parent))
                    nDepth++;
                Console.WriteLine("{0}{1} {2}", new string(' ', nDepth * 2), unit.ChannelType, unit.Uuid);
            }

            Console.WriteLine("Cameras: {0}", dataCenter.GetChannelList(CHANNEL_TYPE.CAMERA).Count);
            Console.WriteLine("Site of the first camera: {0}", dataCenter.FindParentChannel(lstUnit[0].Uuid, CHANNEL_TYPE.SITE).Uuid);
        }
    }
}
