using System;
using System.Configuration;
using System.IO;
using System.Threading;
using CommonLib;
using CommonLib.IManager;
using DataCenterLib;
using DllSystemMan;
using MediaGatewayPeers;

namespace MediaGatewayService
{
    /// <summary>
    /// The media gateway service: its data center, its system manager (007) and the stand-ins of
    /// the hosts on the system manager's ports. Main runs it until Ctrl+C or the STOP request; both
    /// end the process, as SystemMan does on stopping.
    /// </summary>
    public class Program
    {
        public MGDataCenter m_DataCenter;
        public SystemMan m_SystemMan;
        public ManagementServerPeer m_MgmtServer;
        public DevicePeer m_Device;
        public ViewerPeer m_Viewer;

        /// <summary>
        /// Reads the settings, builds the data center and the system manager, joins each peer on
        /// the ports it stands for (DATA; MON and REC; VIEW) both ways, starts the peers and then the
        /// service.
        /// </summary>
        public static Program Start()
        {
            GlobalValue.MediaGatewayUuid = new Guid(ConfigurationManager.AppSettings["MEDIA_GATEWAY_UUID"]);
            GlobalValue.ManagementServerUuid = new Guid(ConfigurationManager.AppSettings["MANAGEMENT_SERVER_UUID"]);
            string strInventory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["INVENTORY_FILE"]);

            Program program = new Program();
            program.m_DataCenter = new MGDataCenter();
            program.m_SystemMan = new SystemMan(program.m_DataCenter);
            program.m_MgmtServer = new ManagementServerPeer(strInventory);
            program.m_Device = new DevicePeer(ManagementServerPeer.ReadInventory(strInventory));
            program.m_Viewer = new ViewerPeer(ManagementServerPeer.ReadInventory(strInventory));

            BaseMan[] arrPeer = { program.m_MgmtServer, program.m_Device, program.m_Viewer };
            foreach (BaseMan peer in arrPeer)
            {
                foreach (IManInput Input in peer.GetInputList())
                {
                    peer.AcceptInput(program.m_SystemMan.GetInput(Input.ManType));
                    program.m_SystemMan.AcceptInput(Input);
                }
            }
            foreach (BaseMan peer in arrPeer)
                peer.StartService();
            program.m_SystemMan.StartService();
            return program;
        }

        /// <summary>
        /// Standard input feeds the stand-ins: device lines (RAISE, STALL), management-server lines
        /// (STATUS) and otherwise viewer requests.
        /// </summary>
        static void Main()
        {
            Program program = Start();
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                program.m_SystemMan.StopService();
            };

            string strLine;
            while ((strLine = Console.ReadLine()) != null)
            {
                try
                {
                    if (!program.m_Device.Command(strLine) && !program.m_MgmtServer.Command(strLine))
                        program.m_Viewer.Send(strLine);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Cannot do '{0}': {1}", strLine, ex.Message);
                }
            }

            // Input has ended; the service runs on until it is stopped.
            Thread.Sleep(Timeout.Infinite);
            GC.KeepAlive(program);
        }
    }
}
