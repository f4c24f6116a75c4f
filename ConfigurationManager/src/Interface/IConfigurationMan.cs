/*
 * Declares what the screens need from the back end: three ways to send a request, exit and
 * restart, and lookups in the local store by Guid, of the logged-in user and of system-wide
 * objects. Only signatures are fixed here, so what each int result means is left to the
 * implementation.
 */
using System;
using System.Collections.Generic;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;

namespace ConfigurationManager.Interface
{
    /// <summary>
    /// The back end as the screens see it: requests, and queries of the local store.
    /// </summary>
    public interface IConfigurationMan
    {
        /// <summary>
        /// The three overloads differ only in how the request is given: a set of objects, one loose
        /// parameter, or an already built RequestObj.
        /// </summary>
        int RequestCall(REQ_TYPE reqType, SUB_REQ_TYPE subReqType, IEnumerable<BaseObj> lstBaseObj);
        int RequestCall(REQ_TYPE reqType, SUB_REQ_TYPE subReqType, object reqParameter);
        int RequestCall(RequestObj reqObj);
        void Exit(bool bAppOnOff);
        void Restart(bool bAppOnOff);
        BaseUnit GetUnitWithUID(Guid nUID);
        BaseConfig GetConfigWithUID(Guid uuid);
        string GetNewName(BaseObj NewObj);
        string GetChildNewName(BaseUnit parentObj, BaseUnit childObj);
        int GetMGCnt();
        List<BaseUnit> GetUnitWithSubUnits(Guid guid);
        User GetLoginUser();
        UserGroup GetLoginUserGroup();
        bool GetSupportVendor(string vendor);
        LogInInfo GetLoginInfo();
        List<ObjectList> GetMSObjectList(Guid msUID);
        bool IsParentMediaServer(Guid guid);
        bool IsParentRecordingServerConfigurable(Guid guid);
        BaseUnit GetPanoramaDevice();
        BaseConfig GetSystemInfo();
        bool IsDuplicateUserID(string strUserID);
    }
}
