/*
 * Binary media header laid out field by field with one-byte packing, so it can be marshaled to and
 * from raw bytes. The field order and field types define the byte layout: reordering or retyping
 * any field shifts every later byte. One private 16-bit field packs five small values, and each
 * value has a property that masks and shifts its bits.
 */
using System;
using System.Runtime.InteropServices;

namespace CommonLib.Network
{
    #region CS_MEDIA_HEADER_PACKET_EX

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CS_MEDIA_HEADER_PACKET_EX
    {
        public UInt32 nMediaID;
        public CAMERA_VIEW_MODE nViewMode;
        public MEDIA_ERROR_CODE nErrorCode;
        public STREAM_TYPE nStreamType;
        public MEDIA_TYPE nMediaType; //extension

        public UInt16 nSequence;
        public SYSTEM_TIME tRecTime;
        public UInt32 nTimeStamp;
        public CODEC_TYPE nCodecType; //extension

        public FRAME_TYPE nFrameType; //extension
        public Byte nIGroupCount;
        public Byte nPGroupCount;
        /// <summary>
        /// Bits 15-14 hold the channel, 13-8 sampling, 7-4 bits, 3-2 ATC enable and 1-0 XML
        /// extension length. For example, channel 2 with sampling 8 gives 0x8800.
        /// </summary>
        private UInt16 bit_split;

        public UInt16 nChannel
        {
            get
            {
                return (UInt16)(((uint)bit_split & 0xC000) >> 14);
            }
            set
            {
                // The value is not masked, but the UInt16 cast drops anything shifted past bit 15,
                // so only the value's low two bits survive: 5 is stored as 1.
                bit_split = (UInt16)(((uint)bit_split & 0x3FFF) | (value << 14));
            }
        }
        public UInt16 nSampling
        {
            get
            {
                return (UInt16)(((uint)bit_split & 0x3F00) >> 8);
            }
            set
            {
                bit_split = (UInt16)(((uint)bit_split & 0xC0FF) | ((value & 0x3F) << 8));
            }
        }
        public UInt16 nBits
        {
            get
            {
                return (UInt16)(((uint)bit_split & 0xF0) >> 4);
            }
            set
            {
                bit_split = (UInt16)(((uint)bit_split & 0xFF0F) | ((value & 0x0F) << 4));
            }
        }
        public UInt16 nATCEnable
        {
            get
            {
                return (UInt16)(((uint)bit_split & 0x000C) >> 2);
            }
            set
            {
                bit_split = (UInt16)(((uint)bit_split & 0xFFF3) | ((value & 0x03) << 2));
            }
        }
        public UInt16 nXmlExtPktLen
        {
            get
            {
                return (UInt16)(((uint)bit_split & 0x03));
            }
            set
            {
                bit_split = (UInt16)(((uint)bit_split & 0xFFFC) | (uint)(value & 0x03));
            }
        }

        public UInt16 nFrameRate; //extension
        public UInt16 nWidth;
        public UInt16 nHeight;
        public Guid uuid;
        public byte nMediaCtrlSeqID;
        /// <summary>
        /// Marshaled as exactly three inline bytes. In a default-constructed struct this array is
        /// null.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] nReserved;
    }

    #endregion
}
