/*
 * Shows the federation event list as a two-level tree of groups and events, filled from a message
 * payload and fully expanded. A language-change message relabels the group and event rows.
 * Checkbox clicks keep the parent and child check states consistent. Dragging a column header is
 * clamped to a width range. Apply collects every checked event into records for the site selected
 * in the approval view model and sends them as one SET request.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Collections.Generic;

using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;

using Unity;
using Aga.Controls.Tree;

using ConfigurationManager.Model;
using ConfigurationManager.ViewModel;
using ConfigurationManager.Interface;
using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.View
{
	/// <summary>
	/// FederationApprovalView.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class FederationApprovalView : UserControl
	{
		private readonly IMessengerService messenger;
		private IConfigurationMan configMan;

		/// <summary>
		/// Bounds for column widths, enforced on every header drag by Consoletree_DragDelta.
		/// </summary>
		int MIN_WIDTH = 50;
		int MAX_WIDTH = 500;

		public FederationApprovalView()
		{
			this.InitializeComponent();
			this.configMan = App.GetContainer().Resolve<IConfigurationMan>();
			this.messenger = App.GetContainer().Resolve<IMessengerService>();
			this.messenger.Messenger.Register<Message>("ChangeLanguage", this.OnChangeLanguage);
			this.messenger.Messenger.Register<Message>("SetEventList", this.SetEventList);
			// Passing true for handledEventsToo lets drags that the column header has already
			// handled still reach the width clamp.
			EventTreeList.AddHandler(Thumb.DragDeltaEvent, new DragDeltaEventHandler(this.Consoletree_DragDelta), true);
		}

		///<summary>
		///이벤트 목록 불러오기
		///</summary>
		private void SetEventList(Message message)
		{
			List<EventInfoModel> eventList = (List<EventInfoModel>)message.Payload;

			EventInfoTreeModel treeModel = EventInfoTreeModel.SetFederationEventInfoTreeModel(eventList);
			EventTreeList.Model = treeModel;

			// Only the top-level nodes are expanded, which is enough to show the two-level tree.
			foreach (var node in EventTreeList.Nodes)
				node.IsExpanded = true;
		}

		/// <summary>
		///  OnChangeLanguage
		/// </summary>
		/// <param name="message"></param>
		private void OnChangeLanguage(Message message)
		{
			EventInfoTreeModel treeModel = (EventInfoTreeModel)EventTreeList.Model;
			EventTable eventTable = new EventTable();

			if (treeModel != null)
			{
				foreach (EventInfoModel model in treeModel.Root.Children)
				{
					// Group rows get a fixed or localized label by log type; a type not listed in
					// GetEventGroupDescription gets an empty string.
					model.EventDescription = this.GetEventGroupDescription(model.LogType);

					foreach (EventInfoModel child in model.Children)
					{
						// Fallback chain for each event: default description, then default name,
						// then the LOG_TYPE member name. For example, a code with neither text in
						// the table shows its enum name.
						child.EventDescription = eventTable.GetDefaultEventDescription((LOG_TYPE)child.EventCode);
						if (child.EventDescription == "")
						{
							child.EventDescription = eventTable.GetDefaultEventName((LOG_TYPE)child.EventCode);
							if (child.EventDescription == "")
							{
								child.EventDescription = ((LOG_TYPE)child.EventCode).ToString();
							}
						}
					}
				}
			}
		}

		///<summary> 
		/// Track Size 
		///</summary>
		private void Consoletree_DragDelta(object sender, DragDeltaEventArgs e)
		{
			Thumb thumb = e.OriginalSource as Thumb;
			GridViewColumnHeader column = thumb.TemplatedParent as GridViewColumnHeader;

			if (column != null)
			{
				// Example: a column dragged to 30 is set to 50, and one dragged to 620 is set to
				// 500.
				if (column.Column.ActualWidth < MIN_WIDTH)
				{
					column.Column.Width = MIN_WIDTH;
				}
				if (column.Column.ActualWidth > MAX_WIDTH)
				{
					column.Column.Width = MAX_WIDTH;
				}
			}
		}

		///<summary>
		///적용 버튼
		///</summary>
		private void ApplyBtn_Click(object sender, RoutedEventArgs e)
		{
			EventInfoTreeModel treeModel = (EventInfoTreeModel)EventTreeList.Model;
			List<FederationEventInfo> eventInfoLst = new List<FederationEventInfo>();

			foreach (var node in treeModel.Root.Children)
			{
				foreach (var child in node.Children)
				{
					if (child.BEventAction)
					{
						FederationEventInfo info = new FederationEventInfo();
						// Each checked event is tagged with the UUID of the site currently
						// selected in the view model singleton and with status 1.
						info.fedevent_systemuuid = ((FederationSiteRequestInfo)ConfigurationManager.ViewModel.FederationApprovalViewModel.Instance.SelectedSite.Unit).Uuid.ToString();
						info.fedevent_code = child.EventCode;
						info.fedevent_status = 1;
						eventInfoLst.Add(info);
					}
				}
			}

			if (eventInfoLst.Count == 0)
			{
				// 이벤트가 선택되지 않았을 경우 테이블 초기화
				eventInfoLst.Add(new FederationEventInfo());
			}

			// The list is copied into a List of BaseObj to match the request signature.
			configMan.RequestCall(REQ_TYPE.SET, SUB_REQ_TYPE.SET_FEDERATION_LOGLIST, new List<BaseObj>(eventInfoLst));
		}

		/// <summary>
		/// 트리 이벤트 체크 단계
		/// Parent -> Child = Click에 의해 동작
		/// Child -> Parent = Binding : TwoWay && UpdateMode - PropertyChanged 
		/// </summary>
		private void IsEventSelected_Click(object sender, RoutedEventArgs e)
		{
			if (sender != null)
			{
				EventInfoTreeModel treeModel = (EventInfoTreeModel)EventTreeList.Model;

				foreach (var parentNode in treeModel.Root.Children)
				{
					// The clicked checkbox's CommandParameter holds a group's event code; that
					// group pushes its own state down to all of its children.
					if (parentNode.EventCode == Convert.ToInt32(((CheckBox)sender).CommandParameter))
					{
						foreach (var childNode in parentNode.Children)
						{
							childNode.BEventAction = parentNode.BEventAction;
						}
					}
					else
					{
						// Every other group recomputes its state from its children. Counting stops
						// at the first unchecked child, so the group ends up checked only when all
						// children are checked; a group with no children counts 0 of 0 and is
						// checked.
						int childNodeCount = 0;

						foreach (var childNode in parentNode.Children)
						{
							if (childNode.BEventAction == false)
							{
								parentNode.BEventAction = childNode.BEventAction;
								break;
							}
							childNodeCount++;
						}

						if (childNodeCount == parentNode.Children.Count)
						{
							parentNode.BEventAction = true;
						}
						else
						{
							parentNode.BEventAction = false;
						}
					}
				}
			}
		}

		string GetEventGroupDescription(LOG_TYPE logType)
		{
			switch (logType)
			{
				case LOG_TYPE.MSG_DEVICE_ERROR:
					return "SSM";

				case LOG_TYPE.MSG_DEVICE_ERROR_ETC:
					return CommonLib.Language.GetInstance().GetText("IDS_CMS_DEVICE");

				case LOG_TYPE.MSG_CHANNEL_MONITORING_ERROR:
					return CommonLib.Language.GetInstance().GetText("IDS_CMS_CAMERA");

				case LOG_TYPE.MSG_EVENT_ALARM_OCCURRENCE:
				case LOG_TYPE.MSG_EVENT_ALARM_RECOVERY:
					return CommonLib.Language.GetInstance().GetText("IDS_CMS_SENSOR");

				case LOG_TYPE.MSG_SENSOR_ALARM_OUT_CYCLE:
					return CommonLib.Language.GetInstance().GetText("IDS_CMS_ALARM_OUT");

				case LOG_TYPE.MSG_EVENT_ACCESS_CONTROL:
					return "Access Control";

				case LOG_TYPE.MSG_EVENT_ACCESS_CONTROL_DEVICE:
					return "Access Control Door";

				case LOG_TYPE.MSG_EVENT_INTRUSION_DETECTION:
					return "Intrusion Detection";
			}

			// Log types without a group label yield an empty string.
			return string.Empty;
		}
	}
}
