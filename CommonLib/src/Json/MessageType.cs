using System;

namespace CommonLib.Json
{
    /// <summary>
    /// The message kinds a member travels in; a member is sent when its tag overlaps the kind asked.
    /// Config and CONFIG are other spellings of Configuration.
    /// </summary>
    [Flags]
    public enum MessageType
    {
        None = 0x0000,
        Command = 0x0001,
        Status = 0x0002,
        Attribute = 0x0004,
        Configuration = 0x0008,
        Config = Configuration,
        CONFIG = Configuration,
        VideoSet = 0x0010,
        LinkInformation = 0x0020,
        PosCommand = 0x0040,
        Response = 0x0080,
        SetupUri = 0x0100,
        SubType = 0x0200,
        License = 0x0400,
        Event = 0x0800,
        Control = 0x1000,
    }
}
