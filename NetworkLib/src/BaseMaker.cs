/*
 * Declares callback signatures for adding and removing sessions and for debug text, plus an enum
 * of transport protocols.
 */
using IO = System.IO;
using Net = System.Net;
using Txt = System.Text;

namespace NetworkLib
{
	public delegate void Dele_AddSession( BaseSession session );
	public delegate void Dele_DeleteSession( uint nSessID );
	public delegate void Dele_OutputDebugString( string sDubug );

	/// <summary>
	/// No Flags attribute, and TCP | UDP equals UDP_MULTICAST, so values work as single codes
	/// rather than combinable flags.
	/// </summary>
	public enum PROTOCOL_TYPE
	{
		NONE = 0x00,
		TCP = 0x01,
		UDP = 0x02,
		UDP_MULTICAST = 0x03,
		TCP_SSL = 0x04,
	}
}
