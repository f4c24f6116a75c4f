/*
 * Delegate signatures: a next-media-id getter, a view-manager factory taking a MAN_TYPE, and two
 * parameterless void callbacks.
 */
using System.Xml.Serialization;
using System.Windows.Forms;
using CommonLib;
using CommonLib.Control;

using CommonMessageForms;
using System.Net.NetworkInformation;

namespace DllSystemMan
{
    public delegate uint DeleGetNextMediaID();
    public delegate void Dele_Close();
    public delegate CommonLib.IManager.BaseFormMan Dele_CreateViewMan(MAN_TYPE nManType);
    public delegate void Dele_updateMousetick();
}
