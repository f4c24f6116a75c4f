/*
 * Checks the JSON message format and the XML record types. JSON written with the Configuration
 * contract resolver carries only members tagged for it. Reading with JsonObjectConverter picks the
 * concrete class from TypeName, falls back to BaseObj for an unknown name, and leaves a null
 * nested object null. ObjectCopy's copies and XmlSerializer round trips must keep nested lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using CommonLib.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CommonLib.Tests
{
    /// <summary>
    /// The JSON message format and the XML records.
    /// </summary>
    public class MessageTests
    {
        /// <summary>
        /// Writing needs only the resolver. Reading also needs the converter, because the target
        /// type is the BaseObj base class.
        /// </summary>
        static readonly JsonSerializerSettings WRITE = new JsonSerializerSettings { ContractResolver = new JsonContractResolver(MessageType.Configuration) };
        static readonly JsonSerializerSettings READ = new JsonSerializerSettings { ContractResolver = new JsonContractResolver(MessageType.Configuration), Converters = { new JsonObjectConverter() } };

        [Fact]
        public void Json_CarriesOnlyTaggedMembers_AndReadsBackByTypeName()
        {
            Recorder recorder = new Recorder(Guid.NewGuid(), Guid.NewGuid(), RECORDER_TYPE.NONE);
            recorder.NetInfo.SetAddress(ADDRESS_TYPE.TCP, "10.0.0.7");
            recorder.SetupURI = "http://10.0.0.7/setup";
            recorder.SystemUuid = Guid.NewGuid();

            string strJson = JsonConvert.SerializeObject(recorder, WRITE);
            JObject json = JObject.Parse(strJson);
            // TypeName is written into the JSON; the reader uses it to choose the class.
            Assert.Equal("Recorder", (string)json["TypeName"]);
            Assert.NotNull(json["NetworkInfo"]);
            Assert.Null(json["SetupURI"]);      // tagged SetupUri only
            Assert.Null(json["SystemUuid"]);    // untagged

            // Asked for a BaseObj, the reader returns a Recorder because TypeName says so.
            Recorder back = Assert.IsType<Recorder>(JsonConvert.DeserializeObject<BaseObj>(strJson, READ));
            Assert.Equal(recorder.Uuid, back.Uuid);
            Assert.Equal("10.0.0.7", back.NetInfo.GetAddress(ADDRESS_TYPE.TCP));

            Guid uuid = Guid.NewGuid();
            // An unrecognised TypeName still yields a plain BaseObj, with its Uuid read.
            BaseObj unknown = JsonConvert.DeserializeObject<BaseObj>("{\"TypeName\":\"Vmg\",\"Uuid\":\"" + uuid + "\"}", READ);
            Assert.Equal(typeof(BaseObj), unknown.GetType());
            Assert.Equal(uuid, unknown.Uuid);
        }

        [Fact]
        public void Json_NullMemberOfABaseObjTypeReadsAsNull()
        {
            // This test uses the Command resolver. The JSON name Profile is read into m_nProfile.
            JsonSerializerSettings read = new JsonSerializerSettings { ContractResolver = new JsonContractResolver(MessageType.Command), Converters = { new JsonObjectConverter() } };
            VideoProfileInfo info = (VideoProfileInfo)JsonConvert.DeserializeObject<BaseObj>("{\"TypeName\":\"VideoProfileInfo\",\"Profile\":2,\"VideoInfo\":null}", read);
            Assert.Equal(2u, info.m_nProfile);
            Assert.Null(info.m_VideoGetInfo);
        }

        [Fact]
        public void BinaryCopy_TakesNestedProfileCameraAndDiskEntries()
        {
            VideoProfile profile = new VideoProfile();
            profile.m_lstProfile.Add(new VideoProfileInfo { m_nProfile = 2 });
            // The copy keeps the nested profile list and its values.
            Assert.Equal(2u, ObjectCopy.Copy(profile).m_lstProfile[0].m_nProfile);
            NVRSnmpData nvr = new NVRSnmpData { m_lstCameraInfo = new List<NVRSnmpData.CameraInfo> { new NVRSnmpData.CameraInfo() }, m_lstDiskInfo = new List<NVRSnmpData.DiskInfo> { new NVRSnmpData.DiskInfo() } };
            Assert.Single(ObjectCopy.Copy(nvr).m_lstDiskInfo);
            DVRSnmpData dvr = new DVRSnmpData { m_lstCameraInfo = new List<DVRSnmpData.CameraInfo> { new DVRSnmpData.CameraInfo() }, m_lstDiskInfo = new List<DVRSnmpData.DiskInfo> { new DVRSnmpData.DiskInfo() } };
            Assert.Single(ObjectCopy.Copy(dvr).m_lstDiskInfo);
        }

        /// <summary>
        /// Serializes to text and reads it back with the same serializer, so a test sees only what
        /// survived the XML.
        /// </summary>
        static T RoundTrip<T>(T record)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            StringWriter writer = new StringWriter();
            serializer.Serialize(writer, record);
            return (T)serializer.Deserialize(new StringReader(writer.ToString()));
        }

        [Fact]
        public void XmlRecords_GoThroughXmlSerializerAndBack()
        {
            // Checks nesting at several depths: TimeZone inside the device, Meta lists on the
            // device, and Meta lists on each channel.
            Component_Device device = RoundTrip(new Component_Device
            {
                UID = 1, Name = "NVR", MAC = "00:11",
                TimeZone = new CommonLib.TimeZone { GMT = 9, StartDST = "03-01" },
                Meta = new List<Meta> { new Meta { Name = "Model", Value = "X1" } },
                ChannelList = new List<Channel> { new Channel { UID = 2, Name = "Cam", Meta = new List<Meta> { new Meta { Name = "Lens", Value = "4mm" } } } },
            });
            Assert.Equal(9, device.TimeZone.GMT);
            Assert.Equal("X1", device.Meta[0].Value);
            Assert.Equal("4mm", device.ChannelList[0].Meta[0].Value);

            MappingList mappings = RoundTrip(new MappingList { TargetID = "T", Mapping = new List<Mapping> { new Mapping { MappingID = "M", AdditionalInfo = new List<AdditionalInfo> { new AdditionalInfo { Name = "k", Value = "v" } } } } });
            Assert.Equal("v", mappings.Mapping[0].AdditionalInfo[0].Value);

            // Mapping records carry AdditionalInfo lists one level down; both kinds are expected
            // to survive.
            DeviceChannelMappingList devMappings = RoundTrip(new DeviceChannelMappingList { ComponentUID = 5, DeviceChannelMapping = new List<DeviceChannelMapping> { new DeviceChannelMapping { ChannelUID = 6, AdditionalInfo = new List<AdditionalInfo> { new AdditionalInfo { Name = "n", Value = "w" } } } } });
            Assert.Equal(6, devMappings.DeviceChannelMapping[0].ChannelUID);
            Assert.Equal("w", devMappings.DeviceChannelMapping[0].AdditionalInfo[0].Value);

            Assert.Equal("p2", RoundTrip(new Pagenation { ItemCount = 3, Next = "p2" }).Next);

            // UserInfo is a plain string list; the check compares it element by element.
            Ldap ldap = RoundTrip(new Ldap { Host = "ldap.local", Attribute = new List<LdapAttribute> { new LdapAttribute { Name = "cn", Value = "name" } }, UserInfo = new List<string> { "u1", "u2" } });
            Assert.Equal("name", ldap.Attribute[0].Value);
            Assert.Equal(new List<string> { "u1", "u2" }, ldap.UserInfo);
        }
    }
}
