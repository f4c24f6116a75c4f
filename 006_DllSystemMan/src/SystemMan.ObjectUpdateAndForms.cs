using System;
using System.Drawing;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using CommonLib.IManager;

namespace DllSystemMan
{
    public partial class SystemMan : BaseFormMan
    {
        /// <summary>
        /// A relay's output is switched at the device through the event server; the reply sets its
        /// state (Res_AlarmOutCtrl). An unknown relay is answered at once with UUID_NOT_FOUND.
        /// </summary>
        private int Req_AlarmOutCtrl(ref RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.Count == 0 || ReqObj.m_lstData[0].GetType() != typeof(AlarmOutCtrl))
            {
                return (int)(RES_CODE.INVALID_PARAMETER);
            }

            BaseUnit ch = m_DataCenter.GetChannel(ReqObj.m_lstData[0].Uuid);
            if (ch == null || ch.GetType() != typeof(Relay))
            {
                ReqObj.m_nResCode = RES_CODE.UUID_NOT_FOUND;
                return OnResponseEx(ReqObj);
            }

            return RequestEx(ref ReqObj, MAN_TYPE.SVR_EVENT);
        }

        /// <summary>
        /// Device retries and additions are answered as device connects. Any other successful
        /// update is stored in the data center and sent on to every manager but the requester and
        /// the DB manager, as Res_AddObject does.
        /// </summary>
        private int Res_UpdateObject(RequestObj ResObj)
        {
            if (ResObj.m_nSubCommand == SUB_REQ_TYPE.SUB_REQ_RETRY_DEVICE || ResObj.m_nSubCommand == SUB_REQ_TYPE.SUB_REQ_RETRY_REMOTE_GROUP ||
                ResObj.m_nSubCommand == SUB_REQ_TYPE.SUB_REQ_ADD_DEVICE || ResObj.m_nSubCommand == SUB_REQ_TYPE.SUB_REQ_ADD_REMOTE_GROUP)
            {
                return Res_DeviceConnect(ResObj);
            }

            if (ResObj.m_nResCode == RES_CODE.SUCCESS)
            {
                foreach (BaseObj data in ResObj.m_lstData)
                {
                    if (data is BaseUnit)
                        m_DataCenter.UpdateChannel((BaseUnit)data);
                    else if (data is BaseConfig)
                        m_DataCenter.UpdateConfig((BaseConfig)data);
                }

                if (ResObj.PeekLastManType() != MAN_TYPE.NONE)
                {
                    var req = new RequestObj(ResObj.m_nCommand, ResObj.m_nSubCommand);
                    req.m_nSeqID = GetNextSeqID();
                    req.m_nParam = ResObj.m_nParam;
                    req.m_lstData = ResObj.m_lstData;
                    NotifyRequestWithoutOwner(req, ResObj.PeekLastManType(), MAN_TYPE.DB_MAN);
                }
            }

            return OnResponseEx(ResObj);
        }

        /// <summary>
        /// Stores the units and configs the DB changed, renews the media permissions (a camera or a
        /// user group may have changed) and passes the event on to every manager.
        /// </summary>
        private int Evt_UpdateObject(EventObj EvtObj)
        {
            if (EvtObj.m_lstData.Count == 0)
                return (int)RES_CODE.RES_INVALID_OBJECT;

            foreach (BaseObj bo in EvtObj.m_lstData)
            {
                if (bo is BaseUnit)
                    m_DataCenter.UpdateChannel((BaseUnit)bo);
                else if (bo is BaseConfig)
                    m_DataCenter.UpdateConfig((BaseConfig)bo);
            }
            m_MedProvider.UpdateMediaPermission(Guid.Empty);

            return OnEventEx(EvtObj);
        }

        /// <summary>
        /// A log event draws its alarm box on the camera's live video (MediaProvider.OnEvent takes
        /// only TMAP alarms) and goes on to every manager.
        /// </summary>
        private int Evt_Log(EventObj EvtObj)
        {
            m_MedProvider.OnEvent(EvtObj);
            return OnEventEx(EvtObj, null);
        }

        /// <summary>
        /// The host makes the window's form manager (Fire_CreateViewMan); it is joined to this
        /// manager through its SYSTEM_MAN port, placed, started and shown. -1 when the host makes
        /// none.
        /// </summary>
        private int CreateFormMan(MAN_TYPE nManType, Point Location)
        {
            BaseFormMan FormMan = (Fire_CreateViewMan != null) ? Fire_CreateViewMan(nManType) : null;
            IManInput Input = (FormMan != null) ? FormMan.GetInput(MAN_TYPE.SYSTEM_MAN) : null;
            if (Input == null)
                return -1;

            AcceptInput(Input);
            FormMan.Location = Location;
            FormMan.StartService();
            FormMan.Show();
            return 0;
        }
    }
}
