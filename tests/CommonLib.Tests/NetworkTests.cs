using System.Collections.Generic;
using CommonLib;
using CommonLib.Network;
using DdnsDirectory;
using Xunit;

namespace CommonLib.Tests
{
    /// <summary>
    /// The DDNS lookup against the directory stand-in, and the media frame header.
    /// </summary>
    public class NetworkTests
    {
        /// <summary>
        /// GetAddress is pointed at server.Port rather than the 0 given to the constructor. One
        /// directory serves both the found and the not-found lookup.
        /// </summary>
        [Fact]
        public void DalbeRexDDNS_GetAddress_FoundAndNotFound()
        {
            Dictionary<string, DdnsEntry> lstEntry = new Dictionary<string, DdnsEntry>
            {
                { "nvr-0042", new DdnsEntry { m_strAddress = "192.168.10.5", m_strLocation = "Lobby", m_strDescription = "Front NVR", m_nStreamPort = 4520, m_nWebPort = 8080 } },
            };
            using (DdnsDirectoryServer server = new DdnsDirectoryServer(0, lstEntry))
            {
                DalbeRexInfo found = DalbeRexDDNS.GetAddress(server.Port, "nvr-0042");
                Assert.True(found.IsSuccess);
                Assert.Equal("192.168.10.5", found.Address);
                Assert.Equal("Lobby", found.Location);
                Assert.Equal("Front NVR", found.Description);
                Assert.Equal(4520, found.nSystemPort);
                Assert.Equal(8080, found.nWebPort);

                // An unknown ID still counts as a DDNS answer (IsGetDdns) but not as a success.
                // The reply's status line is kept whole in Header.
                DalbeRexInfo missing = DalbeRexDDNS.GetAddress(server.Port, "nvr-9999");
                Assert.True(missing.IsGetDdns);
                Assert.False(missing.IsSuccess);
                Assert.Equal("BMSP/0.3 400 No ID Exist", missing.Header);
            }
        }

        [Fact]
        public void MediaHeader_BitFields_DoNotDisturbEachOther()
        {
            CS_MEDIA_HEADER_PACKET_EX header = new CS_MEDIA_HEADER_PACKET_EX();
            header.nChannel = 2;
            header.nSampling = 44;
            header.nBits = 9;
            header.nATCEnable = 1;
            header.nXmlExtPktLen = 3;
            // nBits and nATCEnable are written a second time, so each later write must replace
            // only its own bits. The neighbours set in between keep their values.
            header.nBits = 15;
            header.nATCEnable = 2;

            Assert.Equal(2, header.nChannel);
            Assert.Equal(44, header.nSampling);
            Assert.Equal(15, header.nBits);
            Assert.Equal(2, header.nATCEnable);
            Assert.Equal(3, header.nXmlExtPktLen);
        }
    }
}
