using System;
using System.Collections.Generic;
using System.Linq;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.ViewModel;
using Xunit;

namespace ConfigurationViewModels.Tests
{
    /// <summary>
    /// The back end as a page sees it: records each request the page sends and names a new object
    /// after its type.
    /// </summary>
    public class RecordingConfigurationMan : IConfigurationMan
    {
        public readonly List<Tuple<REQ_TYPE, SUB_REQ_TYPE, List<BaseObj>>> m_lstRequest = new List<Tuple<REQ_TYPE, SUB_REQ_TYPE, List<BaseObj>>>();

        public int RequestCall(REQ_TYPE reqType, SUB_REQ_TYPE subReqType, IEnumerable<BaseObj> lstBaseObj)
        {
            m_lstRequest.Add(Tuple.Create(reqType, subReqType, lstBaseObj == null ? null : lstBaseObj.ToList()));
            return 0;
        }

        public int RequestCall(REQ_TYPE reqType, SUB_REQ_TYPE subReqType, object reqParameter)
        {
            return RequestCall(reqType, subReqType, reqParameter as IEnumerable<BaseObj>);
        }

        public int RequestCall(RequestObj reqObj)
        {
            return RequestCall(reqObj.m_nCommand, reqObj.m_nSubCommand, reqObj.m_lstData);
        }

        public string GetNewName(BaseObj NewObj)
        {
            return NewObj.GetType().Name;
        }

        public void Exit(bool bAppOnOff) { }
        public void Restart(bool bAppOnOff) { }
        public BaseUnit GetUnitWithUID(Guid nUID) { return null; }
        public BaseConfig GetConfigWithUID(Guid uuid) { return null; }
        public string GetChildNewName(BaseUnit parentObj, BaseUnit childObj) { return null; }
        public int GetMGCnt() { return 0; }
        public List<BaseUnit> GetUnitWithSubUnits(Guid guid) { return new List<BaseUnit>(); }
        public User GetLoginUser() { return null; }
        public UserGroup GetLoginUserGroup() { return null; }
        public bool GetSupportVendor(string vendor) { return false; }
        public LogInInfo GetLoginInfo() { return null; }
        public List<ObjectList> GetMSObjectList(Guid msUID) { return new List<ObjectList>(); }
        public bool IsParentMediaServer(Guid guid) { return false; }
        public bool IsParentRecordingServerConfigurable(Guid guid) { return false; }
        public BaseUnit GetPanoramaDevice() { return null; }
        public BaseConfig GetSystemInfo() { return null; }
        public bool IsDuplicateUserID(string strUserID) { return false; }
    }

    public class ViewModelTests
    {
        /// <summary>
        /// Users and groups (page job 18): the page asks for the user list when it starts, and a new
        /// group goes to the server under the default management unit with live view only.
        /// </summary>
        [Fact]
        public void AddUserGroupPostsNewGroup()
        {
            RecordingConfigurationMan configMan = new RecordingConfigurationMan();
            // No dialog service: this path shows none, and no double of it loads without WPF.
            UserRegistrationViewModel viewModel = new UserRegistrationViewModel(configMan, new MessengerService(), null);

            viewModel.AddUserGroupCommand.Execute(null);

            Assert.Equal(new[] { Tuple.Create(REQ_TYPE.REQ_COMM_SUB, SUB_REQ_TYPE.RES_USER_LIST), Tuple.Create(REQ_TYPE.REQ_COMM_POST, SUB_REQ_TYPE.RES_USER_GROUP) },
                configMan.m_lstRequest.Select(r => Tuple.Create(r.Item1, r.Item2)));
            UserGroup group = (UserGroup)configMan.m_lstRequest[1].Item3.Single();
            Assert.Equal(DEF_VALUE.DEFAULT_MGMT_UID, group.ParentUuid);
            Assert.Equal(USER_CAP.VIEW_LIVE, group.m_nPermission);
            Assert.Equal("UserGroup", group.Name);
        }
    }
}
