/*
 * Builds and drives the right-click menus of the device tree owned by m_parent. A right click on a
 * node opens the ground, group, device, camera or alarm-out menu. Before showing it, the code
 * enables that menu's items from the node's type and connection status, the device's registry
 * setup type, the user's permission and the camera's tile state. Item handlers then act on the
 * tree's selected node: device items send reconnect or disconnect requests, show device info on
 * the selected screen, or build a homepage URL and start a browser process; group items open a
 * find form or expand or collapse the node. The find form calls back into a forward search that
 * moves the tree selection. The handlers pick items by fixed index 0 to 3 or by the texts
 * Init_Language assigns, so item order and text must stay in step with those positions.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using CommonCustomControlLib;
using CommonMessageForms;
using CommonLib;
using CommonLib.Channels;
using XScreenCtrl;

namespace CommonModuleLib
{
	public partial class DeviceTreeCtrl : Control
	{
		#region - Mouse Event -

		/// <summary>
		/// Reacts only to right clicks. The sender must be a CustomTreeView.NodeBound carrying the
		/// clicked node's rectangle, or the cast below throws. A click outside that rectangle shows
		/// the ground menu; a click inside it shows the menu for the node's type.
		/// </summary>
		private void treeView_NodeMouseClick(object sender, MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Right)
			{
				// The popup point comes from the cursor's screen position, converted to the tree
				// view parent's client space and lifted 30 pixels. e.X and e.Y are used only for
				// the hit test below.
				Point pt = m_parent.CustomDeviceTreeview.Parent.PointToClient(Cursor.Position);
				pt.Y -= 30;

				// The hit test uses tree-view client coordinates, and no menu appears when no node
				// lies under the mouse.
				TreeNode tNode = m_parent.CustomDeviceTreeview.treeView.GetNodeAt(e.X, e.Y);
				CustomTreeView.NodeBound tBound = (CustomTreeView.NodeBound)sender;

				if(tNode != null)
				{
					// The point falls outside the node when it is right of Right, left of Left,
					// above Top or below Bottom; any one of these means the ground menu.
					if(tBound.Right < e.X || tBound.Left > e.X || tBound.Top > e.Y || tBound.Bottom < e.Y)
					{
						// 다른 Node 가 되었다.
						m_parent.CustomDeviceTreeview.Context_Ground.Show(m_parent.CustomDeviceTreeview, pt);
					}
					else
					{
						// 현재 나의 Node 이다.
						Recorder device = new Recorder(Guid.Empty, Guid.Empty, RECORDER_TYPE.NONE);
						CommonLib.Channels.Camera	 camera = new CommonLib.Channels.Camera(Guid.Empty, Guid.Empty);
						Sensor    sensor = new Sensor(Guid.Empty, Guid.Empty);
						Relay     relay = new Relay(Guid.Empty, Guid.Empty);

						// Every node's Tag must be a CustomTreeView.NodeInfo. The type tests are
						// separate ifs, but a node has one NodeType, so at most one of these menus
						// opens.
						if((tNode.Tag as CustomTreeView.NodeInfo).NodeType == CustomTreeView.NODETYPE.GROUP)
						{
							m_parent.CustomDeviceTreeview.Context_Group.Show(m_parent.CustomDeviceTreeview, pt);
						}
						if((tNode.Tag as CustomTreeView.NodeInfo).NodeType == CustomTreeView.NODETYPE.DEVICE)
						{
							//현재 콤보박스에 자식이 존재하면 ( 기존에 생성되어 있으면 ) 전부 dispose 시키고 clear 작업을 한다.
							if(m_parent.CustomDeviceTreeview.Device_item5.DropDownItems != null)
							{
								for(Int32 i = 0; i < m_parent.CustomDeviceTreeview.Device_item5.DropDownItems.Count; i ++)
								{
									m_parent.CustomDeviceTreeview.Device_item5.DropDownItems[i].Dispose();
									m_parent.CustomDeviceTreeview.Device_item5.DropDownItems.Clear();
								}
							}

							// All four device items are enabled first, so each later rule only has
							// to switch items off or on. The rules run in this order: status,
							// setup type, disconnected, permission, extension, and a later false
							// wins. Example: a CONNECTED device whose user lacks SETUP_DEV ends
							// with items 0, 1 and 3 disabled and only item 2 enabled.
							m_parent.CustomDeviceTreeview.Context_Device.Items[0].Enabled = true;
							m_parent.CustomDeviceTreeview.Context_Device.Items[1].Enabled = true;
							m_parent.CustomDeviceTreeview.Context_Device.Items[2].Enabled = true;
							m_parent.CustomDeviceTreeview.Context_Device.Items[3].Enabled = true;

							// Connection state decides connect (item 0) and disconnect (item 1), as in
							// the other trees: a disabled device can only be connected, a connected one
							// only disconnected, a disconnected one allows both, and a no-disk-power
							// device can only be disconnected.
							if(( tNode.Tag as CustomTreeView.NodeInfo).NodeStatus == CustomTreeView.NODESTATUS.DISABLE)
							{
								m_parent.CustomDeviceTreeview.Context_Device.Items[0].Enabled = true;
								m_parent.CustomDeviceTreeview.Context_Device.Items[1].Enabled = false;
							}
							else if(( tNode.Tag as CustomTreeView.NodeInfo).NodeStatus == CustomTreeView.NODESTATUS.CONNECTED)
							{
								m_parent.CustomDeviceTreeview.Context_Device.Items[0].Enabled = false;
								m_parent.CustomDeviceTreeview.Context_Device.Items[1].Enabled = true;
							}
							else if(( tNode.Tag as CustomTreeView.NodeInfo).NodeStatus == CustomTreeView.NODESTATUS.DISCONNECTED)
							{
								m_parent.CustomDeviceTreeview.Context_Device.Items[0].Enabled = true;
								m_parent.CustomDeviceTreeview.Context_Device.Items[1].Enabled = true;
							}
							else if(( tNode.Tag as CustomTreeView.NodeInfo).NodeStatus == CustomTreeView.NODESTATUS.NODISKPOWER)
							{
								m_parent.CustomDeviceTreeview.Context_Device.Items[0].Enabled = false;
								m_parent.CustomDeviceTreeview.Context_Device.Items[1].Enabled = true;
							}

							// Device_Info starts null and Setup_Type starts empty. If no device
							// resolves, or the registry has no entry, the empty-string branch
							// below disables the homepage item.
							Recorder Device_Info = null;

							#region Device HomePage seting => SADP Setup Type 이 Null 이면 기존 Model_Type을 이용하여 보여 준다.
							String Setup_Type = "";
							// The selected tree node is resolved to its Recorder through the ref
							// argument, and a null result is treated as no device.
							m_parent.Check_SelectedNodeDevice(ref Device_Info); // 지금 체크하여 선택된 노드가 어떤 Device 인지 체크한다.
							if (Device_Info != null)
								Setup_Type = Get_DeviceModeTypeInfo(Device_Info);

							// The first branch whose test matches wins. A setup type containing
							// "Codicom" is therefore disabled even if it also contains "HTTP".
							if (Setup_Type.Contains("WebGate, DVR") || Setup_Type.Contains("Codicom"))
								m_parent.CustomDeviceTreeview.Context_Device.Items[3].Enabled = false; //홈페이지 기능이 안됨
							else if(Setup_Type.Contains("HTTP")) // HTTP 프로토콜, SPC-2100 DVR은 홈페이지의 Actvex가 정상동작 하지 않는다.
							{
								if(Device_Info != null)
								{
									// For HTTP setup types, any of the five listed model-name
									// substrings disables the homepage item and any other model
									// enables it.
									if(Device_Info.NetInfo.m_strModelName.Contains("SHR-204") || Device_Info.NetInfo.m_strModelName.Contains("SHR-208") || Device_Info.NetInfo.m_strModelName.Contains("SHR-216") ||
										Device_Info.NetInfo.m_strModelName.Contains("SHR-508") || Device_Info.NetInfo.m_strModelName.Contains("SHR-516"))
										m_parent.CustomDeviceTreeview.Context_Device.Items[3].Enabled = false; //홈페이지 기능이 안됨
									else
										m_parent.CustomDeviceTreeview.Context_Device.Items[3].Enabled = true;
								}
							}
							else if(Setup_Type == "")
								m_parent.CustomDeviceTreeview.Context_Device.Items[3].Enabled = false; //홈페이지 기능이 안됨
							else if(Device_Info != null && Device_Info.RecorderType == RECORDER_TYPE.HDVR) //HDVR일 경우 Webpage가 동작하지 않음. 보류
								m_parent.CustomDeviceTreeview.Context_Device.Items[3].Enabled = false; //홈페이지 기능이 안됨
							else if(Device_Info != null && Device_Info.NetInfo.m_strModelName == "SSM-SC")
								m_parent.CustomDeviceTreeview.Context_Device.Items[3].Enabled = false; //홈페이지 기능이 안됨
							else
								m_parent.CustomDeviceTreeview.Context_Device.Items[3].Enabled = true;

							// This check runs after the setup-type rules, so a DISCONNECTED node
							// never offers the homepage, even though the status block enabled
							// connect and disconnect for it.
							if((tNode.Tag as CustomTreeView.NodeInfo).NodeStatus == CustomTreeView.NODESTATUS.DISCONNECTED)
								m_parent.CustomDeviceTreeview.Context_Device.Items[3].Enabled = false; //홈페이지 기능이 안됨			

							if(Device_Info != null)
							{
								// The permission is checked per device Uuid. Without SETUP_DEV,
								// connect, disconnect and homepage are off and only Device Info
								// can stay enabled.
								if(!m_parent.m_DataCenter.CheckUserPermission(Device_Info.Uuid, USER_CAP.SETUP_DEV))
								{
									m_parent.CustomDeviceTreeview.Context_Device.Items[0].Enabled = false;
									m_parent.CustomDeviceTreeview.Context_Device.Items[1].Enabled = false;
									m_parent.CustomDeviceTreeview.Context_Device.Items[3].Enabled = false;
								}
							}


							// An unresolved device or an extension device gets all four items
							// disabled, but the menu is still shown.
							if(Device_Info == null || Device_Info.Extension == true)
							{
								m_parent.CustomDeviceTreeview.Context_Device.Items[0].Enabled = false;
								m_parent.CustomDeviceTreeview.Context_Device.Items[1].Enabled = false;
								m_parent.CustomDeviceTreeview.Context_Device.Items[2].Enabled = false;
								m_parent.CustomDeviceTreeview.Context_Device.Items[3].Enabled = false;
							}

							#endregion

							// Under an EVENTMAP parent the item states are computed but the device
							// menu is not shown.
							if(m_parent.ParentMan_Type != MAN_TYPE.EVENTMAP)
								m_parent.CustomDeviceTreeview.Context_Device.Show(m_parent.CustomDeviceTreeview, pt);
						}
						// Camera and HDFS nodes share the camera menu and its rules.
						if((tNode.Tag as CustomTreeView.NodeInfo).NodeType == CustomTreeView.NODETYPE.CAMERA || (tNode.Tag as CustomTreeView.NodeInfo).NodeType == CustomTreeView.NODETYPE.HDFS) //Camera, Tag가 HDFS인지 판단한다.
						{
							CommonLib.Channels.Camera camera_Info = null;

							m_parent.Check_SelectedNodeCamera(ref camera_Info); // 지금 체크하여 선택된 노드가 어떤 카메라 인지 체크한다.

							// Items are matched below by comparing their ToString, which for a
							// ToolStripItem is its Text, with these captured texts. The texts that
							// Init_Language assigns must therefore differ from one another.
							String Camera_str1 = m_parent.CustomDeviceTreeview.Camera_item1.Text;
							String Camera_str2 = m_parent.CustomDeviceTreeview.Camera_item2.Text;
							String Camera_str3 = m_parent.CustomDeviceTreeview.Camera_item3.Text;
							String Camera_str4 = m_parent.CustomDeviceTreeview.Camera_item4.Text;

							// Everything is enabled first. The tile checks then toggle Add Video,
							// Find Tile and Remove Tile, and the extension check can switch all
							// four off.
							m_parent.CustomDeviceTreeview.Context_Camera.Items[0].Enabled = true;
							m_parent.CustomDeviceTreeview.Context_Camera.Items[1].Enabled = true;
							m_parent.CustomDeviceTreeview.Context_Camera.Items[2].Enabled = true;
							m_parent.CustomDeviceTreeview.Context_Camera.Items[3].Enabled = true;
							// On each selected screen, the item with Camera_item2's text (Add
							// Video) is disabled if that screen already shows the camera on a
							// tile. tNode.Name must parse as a Guid, or the constructor throws.
							if(m_parent.m_lstScreen != null)
							{
								foreach(XScreen screen in m_parent.m_lstScreen)
								{
									if(screen.bSelectedScreen)
									{
										if (screen.IsCameraOnTile(new Guid(tNode.Name)))
										{
											// The foreach casts every entry to ToolStripMenuItem,
											// so the camera menu may hold only menu items.
											foreach(ToolStripMenuItem item in m_parent.CustomDeviceTreeview.Context_Camera.Items)
											{
												if(item.ToString().Equals(Camera_str2))
													item.Enabled = false;
											} 
										}
										else
										{
											foreach(ToolStripMenuItem item in m_parent.CustomDeviceTreeview.Context_Camera.Items)
											{
												if(item.ToString().Equals(Camera_str2))
													item.Enabled = true;
											} 
										}
									}
								}
							}

							// 타일에 없으면 Find Tile, Remove Tile 
							if(!IsNodeCameraOnTile(tNode))
							{
								// The items with Camera_item1's and Camera_item3's texts (Find
								// Tile, Remove Tile) are enabled only when IsNodeCameraOnTile
								// reports the node's camera on some tile.
								foreach(ToolStripMenuItem item in m_parent.CustomDeviceTreeview.Context_Camera.Items)
								{
									if(item.ToString().Equals(Camera_str1) || item.ToString().Equals(Camera_str3))
										item.Enabled = false;
								}
							}
							else
							{
								foreach(ToolStripMenuItem item in m_parent.CustomDeviceTreeview.Context_Camera.Items)
								{
									if(item.ToString().Equals(Camera_str1) || item.ToString().Equals(Camera_str3))
										item.Enabled = true;
								}
							}

							// An unresolved camera or an extension camera gets all four items
							// disabled, whatever its tile state.
							if(camera_Info == null || camera_Info.Extension == true)
							{
								m_parent.CustomDeviceTreeview.Context_Camera.Items[0].Enabled = false;
								m_parent.CustomDeviceTreeview.Context_Camera.Items[1].Enabled = false;
								m_parent.CustomDeviceTreeview.Context_Camera.Items[2].Enabled = false;
								m_parent.CustomDeviceTreeview.Context_Camera.Items[3].Enabled = false;
							}

							if(m_parent.ParentMan_Type != MAN_TYPE.EVENTMAP)
								m_parent.CustomDeviceTreeview.Context_Camera.Show(m_parent.CustomDeviceTreeview, pt);
						}
						// Alarm-out, relay and DIO nodes get the alarm-out menu with no item state
						// changes, and unlike the other menus it is shown under EVENTMAP too.
						if((tNode.Tag as CustomTreeView.NodeInfo).NodeType == CustomTreeView.NODETYPE.ALARMOUTDEVICE || (tNode.Tag as CustomTreeView.NodeInfo).NodeType == CustomTreeView.NODETYPE.RELAY || (tNode.Tag as CustomTreeView.NodeInfo).NodeType == CustomTreeView.NODETYPE.DIO) // 구 VX 에만 있었다.
						{
							m_parent.CustomDeviceTreeview.Context_AlarmOut.Show(m_parent.CustomDeviceTreeview, pt);
						}
					}
				}
			}
		}

		/// <summary>
		/// A right click on the panel shows the ground menu at the click point, passed as
		/// coordinates relative to CustomDeviceTreeview. No menu appears while folderBtn's Tag
		/// holds the "Folder" string.
		/// </summary>
		private void pnlMain_MouseClick(object sender, MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Right)
			{
				if(m_parent.folderBtn.Tag == "Folder")
					return;

				Point pt = new Point(e.X ,e.Y);
				m_parent.CustomDeviceTreeview.Context_Ground.Show(m_parent.CustomDeviceTreeview, pt);
			}
		}
		#endregion

		#region - Language -

		//기본값 설정
		public void Init_Language()
		{
			// Fills every menu item's text from m_parent.Strings. The camera menu logic finds
			// items by these texts, so this must run before any right click.
			m_parent.CustomDeviceTreeview.GroundMenu_FindObject.Text = m_parent.Strings.str_FindObject;
			m_parent.CustomDeviceTreeview.GroundMenu_SortUID.Text = m_parent.Strings.str_SortUID;
			m_parent.CustomDeviceTreeview.GroundMenu_SortName.Text = m_parent.Strings.str_SortName;
			m_parent.CustomDeviceTreeview.GroundMenu_SortType.Text = m_parent.Strings.str_SortType;
			m_parent.CustomDeviceTreeview.GroundMenu_SortConnected.Text = m_parent.Strings.str_SortConnected;
			m_parent.CustomDeviceTreeview.GroundMenu_ExpandAll.Text = m_parent.Strings.str_ExpandAllTree;
			m_parent.CustomDeviceTreeview.GroundMenu_CollapseAll.Text = m_parent.Strings.str_CollapseAllTree;
			m_parent.CustomDeviceTreeview.GroundMenu_HideDevice.Text = m_parent.Strings.str_HideDeviceNode;

			m_parent.CustomDeviceTreeview.Group_item1.Text = m_parent.Strings.str_FindObject;
			m_parent.CustomDeviceTreeview.Group_item2.Text = m_parent.Strings.str_ExpandThisGroup;
			m_parent.CustomDeviceTreeview.Group_item3.Text = m_parent.Strings.str_CollapseThisGroup;

			m_parent.CustomDeviceTreeview.AlarmOut_item1.Text = m_parent.Strings.str_AlarmOutON;
			m_parent.CustomDeviceTreeview.AlarmOut_item2.Text = m_parent.Strings.str_AlarmOutOFF;
			m_parent.CustomDeviceTreeview.AlarmIn_item1.Text = m_parent.Strings.str_AlarmViewer;

			m_parent.CustomDeviceTreeview.Device_item1.Text = m_parent.Strings.str_Connect;
			m_parent.CustomDeviceTreeview.Device_item2.Text = m_parent.Strings.str_DisConnect;
			m_parent.CustomDeviceTreeview.Device_item3.Text = m_parent.Strings.str_DeviceInfo;
			m_parent.CustomDeviceTreeview.Device_item4.Text = m_parent.Strings.str_Device_Webpage;
			// The fifth device item reuses the webpage text with "App" appended and is forced
			// enabled and visible here.
			m_parent.CustomDeviceTreeview.Device_item5.Text = m_parent.Strings.str_Device_Webpage + "App";
			m_parent.CustomDeviceTreeview.Device_item5.Enabled = true;
			m_parent.CustomDeviceTreeview.Device_item5.Visible = true;

			m_parent.CustomDeviceTreeview.Camera_item1.Text = m_parent.Strings.str_FindTile;
            m_parent.CustomDeviceTreeview.Camera_item2.Text = m_parent.Strings.str_AddVideo;
            m_parent.CustomDeviceTreeview.Camera_item3.Text = m_parent.Strings.str_RemoveTile;
			m_parent.CustomDeviceTreeview.Camera_item4.Text = m_parent.Strings.str_CameraInfo;
		}
		
		#endregion


		#region - context Menu Event -
		//Device, Recorder 부분
		private void Context_Device_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			// 현재 선택되어 있는 스크린을 알아내는 과정
			UInt32 nScreenID = 0;
			// The screen list is locked and copied with ToArray, so the search and the later
			// indexing work on a stable snapshot. The first screen flagged bSelectedScreen
			// supplies the ID, and with none flagged the ID defaults to 1.
			XScreen[] arr_Screen = null;

			lock(m_parent.m_lstScreen)
			{
				arr_Screen = m_parent.m_lstScreen.ToArray();
				foreach(XScreen screen in arr_Screen)
				{
					if(screen.bSelectedScreen)
					{
						nScreenID = screen.nScreenID;
						break;
					}
				}
				if(nScreenID == 0) nScreenID = 1;
			}

			/*
					Connect
			*/
			if(m_parent.CustomDeviceTreeview.Context_Device.Items[0].Selected)
			{
				// The branch is chosen by which item reports Selected when the click event fires,
				// not from e.ClickedItem. Connect clears Disable on the resolved device and sends
				// it with REQ_TYPE.RECONNECT through m_parent.Request.
				RequestObj reqObj = new RequestObj();
				// The empty Recorder is only a starting value for the ref call, which resolves the
				// selected device into it.
				Recorder  nodeInfo = new Recorder(Guid.Empty, Guid.Empty, RECORDER_TYPE.NONE);
				m_parent.Check_SelectedNodeDevice(ref nodeInfo);
				nodeInfo.Disable = false;
				reqObj.m_lstData.Add(nodeInfo);
				reqObj.m_nCommand = REQ_TYPE.RECONNECT;

				m_parent.Request(reqObj);
			}
			/*
					Disconnect
			*/
			else if(m_parent.CustomDeviceTreeview.Context_Device.Items[1].Selected)
			{
				RequestObj reqObj = new RequestObj();
				// Disconnect mirrors Connect: it sets Disable to true and sends
				// REQ_TYPE.DISCONNECT.
				Recorder  nodeInfo = new Recorder(Guid.Empty, Guid.Empty, RECORDER_TYPE.NONE);
				m_parent.Check_SelectedNodeDevice(ref nodeInfo);
				nodeInfo.Disable = true;
				reqObj.m_lstData.Add(nodeInfo);
				reqObj.m_nCommand = REQ_TYPE.DISCONNECT;

				m_parent.Request(reqObj);
			}
				/*
						Device Info.
				*/
			else if(m_parent.CustomDeviceTreeview.Context_Device.Items[2].Selected)
			{
				// Screen IDs are used as 1-based positions in the snapshot, and an ID past the end
				// falls back to the first screen. Example: with 3 screens, ID 2 uses arr_Screen[1]
				// and ID 5 uses arr_Screen[0]. At least one screen must exist.
				Guid DeviceUid = m_parent.Selected_DeviceNode_UID();

				// Device Info Browser를 해당 스크린에 보여준다.
				if((Int64)nScreenID > arr_Screen.Length || nScreenID == 0) // Tile에 유효한 카메라가 없다. 즉 T.S. 스크린임
					arr_Screen[0].CameraPropertie(DeviceUid); //Device는 카메라로 간주...
				else
					arr_Screen[nScreenID - 1].CameraPropertie(DeviceUid); // Device는 카메라로 간주...
			}
				/*
						Device Homepage
				*/
			else if(m_parent.CustomDeviceTreeview.Context_Device.Items[3].Selected)
			{
				// The homepage action resolves the selected device, reads its setup type from the
				// registry and hands both to CallCreatedUrl.
				Recorder Device_Info_String = new Recorder(Guid.Empty, Guid.Empty, RECORDER_TYPE.NONE);
				m_parent.Check_SelectedNodeDevice(ref Device_Info_String);

				String Recorder_Info_Model_Type = Device_Info_String.NetInfo.m_strModelType; // 현재 노드에서 설정된 Model Type 정보
				String SADP_Setup_Type = Get_DeviceModeTypeInfo(Device_Info_String); // SADP 에 저장되어 있는 Model Type 정보
				CallCreatedUrl(SADP_Setup_Type, Device_Info_String);
            }
		}

		/// <summary>
		/// Setup.xml 에 기록되어 있는 Setup_Type 을 얻는 함수.
		/// </summary>
		/// <param name="Device_Info"></param>
		/// <returns></returns>
		private String Get_DeviceModeTypeInfo(Recorder Device_Info)
		{
			// Before the lookup, one vendor name in the model type is rewritten to the other, so
			// both spellings resolve to the same registry key.
			String Model_Type = Device_Info.NetInfo.m_strModelType.Replace("Wisenet", "Samsung");

			//현재 Model_Type 정보를 통해 Setup 이 어떻게 되어 있는지 확인
			// 해당 하는 Value는 변경할 필요가 없다
			#region NetSelector Path 정보
			String regkey_Path_Samsung = @"SOFTWARE\Samsung\Techwin\TSM-2100\XNS\Vendor\Samsung\" + Model_Type;
			#endregion

			// The key under the first vendor path is opened read-only under LocalMachine, and the
			// second vendor path is tried when the first is absent. With neither key present the
			// method returns an empty string, which the menu logic treats as no homepage.
			Microsoft.Win32.RegistryKey Registry64Key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(regkey_Path_Samsung, false);
			if(Registry64Key == null)
			{

				String regkey_Path_Sanyo = @"SOFTWARE\Samsung\Techwin\TSM-2100\XNS\Vendor\Sanyo\" + Model_Type;
				Registry64Key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(regkey_Path_Sanyo, false);
				if(Registry64Key == null)
				{
					Trace.WriteLine("regkey null");
					return "";
				}
			}
			

			//SADP 키를 통해 setup type의 Value를 알아내서 그에 맞게 홈페이지를 연결 한다.
			String[] regkeyName = Registry64Key.GetValueNames();  //값이 여러개 일 경우 대비

			String Recorder_Type = "";
			// Every value name is scanned, and the one named "Setup Type" gives the result through
			// ToString. A key without that value yields an empty string.
			for (int i = 0; i < regkeyName.Length; i++)
			{
				if (regkeyName[i] == "Setup Type")
				{
					object chkRegkeyValueAll = Registry64Key.GetValue(regkeyName[i]);
					if (chkRegkeyValueAll != null)
						Recorder_Type = chkRegkeyValueAll.ToString();
				}
			}
			// The key is closed on the success path. The earlier return happens only when no key
			// was opened.
			Registry64Key.Close();
			return Recorder_Type;
		}

        private void CallCreatedUrl(string setupType, Recorder deviceInfo)
        {
            String url = "";
            // Address role B supplies the address and port used for proxy, relay and several
            // direct cases. Role A is the outer address, replaced by role C when it is empty or
            // all zeros. Every URL that carries a port uses B's port.
            String pri_IP = deviceInfo.NetInfo.GetAddress(ADDRESS_TYPE.B);
            UInt16 pri_Port = deviceInfo.NetInfo.GetPort(ADDRESS_TYPE.B);
            String out_IP = deviceInfo.NetInfo.GetAddress(ADDRESS_TYPE.A);

            if ((out_IP.Length == 0) || (out_IP == "0.0.0.0"))
                out_IP = deviceInfo.NetInfo.GetAddress(ADDRESS_TYPE.C); // Public : DDNS

            // For HTTP setup types, the REDSYNC_ON capability bit or a proxy or relay connection
            // selects the B address. Both remaining branches build a URL from the outer address
            // and the B port.
            if (setupType.Contains("HTTP"))
            {
                // The capability is tested as a bit mask: the flag is set when masking with
                // REDSYNC_ON gives REDSYNC_ON back.
                if (((UInt64)deviceInfo.Capability & (UInt64)SYSTEM_CAP.REDSYNC_ON) == (UInt64)SYSTEM_CAP.REDSYNC_ON) // Sanyo NVR server 
                    url = string.Format("http://{0}:{1}", pri_IP, pri_Port);
                else if ((deviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.TYPE_PROXY) ||
                    (deviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.TYPE_RELAY))
                    url = string.Format("http://{0}:{1}", pri_IP, pri_Port);  //  HTTP (Port Forwarding) 
                else if (deviceInfo.NetInfo.m_strModelName.Contains("SHR-204") || deviceInfo.NetInfo.m_strModelName.Contains("SHR-208") || deviceInfo.NetInfo.m_strModelName.Contains("SHR-216") ||
                  deviceInfo.NetInfo.m_strModelName.Contains("SHR-508") || deviceInfo.NetInfo.m_strModelName.Contains("SHR-516"))
                    url = string.Format("http://{0}:{1}", out_IP, pri_Port);  //  HTTP (Port Forwarding) 
                else
                    url = string.Format("http://{0}:{1}", out_IP, pri_Port);
                // The browser executable is started as a separate process with the URL as its only
                // argument.
                System.Diagnostics.Process.Start("IExplore.exe", url);
            }
            else
            {
                //Sanyo
                if (setupType.Contains("Sanyo"))
                {
                    // This vendor's branch passes the bare B address with no scheme or port.
                    url = pri_IP.ToString();
                }
                else if (setupType.Contains("SIS"))
                {
                    // NVR and SVR types reach the device through B when proxied or relayed, and
                    // otherwise through the DDNS_URL constant with no port.
                    if (setupType.Contains("NVR") || setupType.Contains("SVR"))
                    {   //SRN, XRN 은 포트연동
                        if ((deviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.TYPE_PROXY) ||
                            (deviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.TYPE_RELAY))
                            url = string.Format("http://{0}:{1}", pri_IP, pri_Port);
                        else
                            url = string.Format("http://{0}", DEF_VALUE.DDNS_URL);
                    }
                    else
                    {
                        if ((deviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.TYPE_PROXY) ||
                            (deviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.TYPE_RELAY))
                            url = string.Format("http://{0}:{1}", pri_IP, pri_Port);  //  HTTP (Port Forwarding) 
                        else
                            url = string.Format("http://{0}:{1}", out_IP, pri_Port);
                    }
                }
                else if (setupType.Contains("Ipcam2"))
                {
                    // Ipcam2 is tested before Ipcam because any string containing "Ipcam2" also
                    // contains "Ipcam".
                    if ((deviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.TYPE_PROXY) ||
                        (deviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.TYPE_RELAY))
                        url = string.Format("http://{0}:{1}", pri_IP, pri_Port);  //  HTTP (Port Forwarding) 
                    else
                        url = string.Format("http://{0}:{1}", out_IP, pri_Port);
                }
                else if (setupType.Contains("Ipcam"))
                {
                    if ((deviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.TYPE_PROXY) ||
                        (deviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.TYPE_RELAY))
                        url = string.Format("http://{0}:{1}", pri_IP, pri_Port);  //  HTTP (Port Forwarding) 
                    else
                        url = string.Format("http://{0}:{1}", out_IP, pri_Port);
                }
                else if (setupType.Contains("Nadatel"))
                {
                    // Like the NVR/SVR case, this branch falls back to DDNS_URL when the
                    // connection is not proxy or relay.
                    if ((deviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.TYPE_PROXY) ||
                        (deviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.TYPE_RELAY))
                        url = string.Format("http://{0}:{1}", pri_IP, pri_Port);  //  HTTP (Port Forwarding) 
                    else
                        url = string.Format("http://{0}", DEF_VALUE.DDNS_URL);
                }
                else if (setupType.Contains("HWNVR"))
                {
                    if ((deviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.TYPE_PROXY) ||
                        (deviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.TYPE_RELAY))
                        url = string.Format("http://{0}:{1}", pri_IP, pri_Port);  //  HTTP (Port Forwarding) 
                    else
                        url = string.Format("http://{0}:{1}", out_IP, pri_Port);
                }
                else if (setupType.Contains("SWNVR"))
                {
                    if ((deviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.TYPE_PROXY) ||
                        (deviceInfo.NetInfo.m_nConnectType == CONNECT_TYPE.TYPE_RELAY))
                        url = string.Format("http://{0}:{1}", pri_IP, pri_Port);  //  HTTP (Port Forwarding) 
                    else
                        url = string.Format("http://{0}:{1}", out_IP, pri_Port);
                }
                else if (setupType.Contains("Advantech"))
                {
                    // This type always uses the B address and port, whatever the connection type.
                    url = string.Format("http://{0}:{1}", pri_IP, pri_Port);
                }
                // When no setup-type substring matches, url stays empty and the browser process is
                // started with an empty argument.
                System.Diagnostics.Process.Start("IExplore.exe", url);
            }
        }
        #endregion

        #region - Context Menu Event -
        //Group 부분
        private void Context_Group_ItemClicked(Object sender, ToolStripItemClickedEventArgs e)
		{
			/*
					Find Object
			*/
			if(m_parent.CustomDeviceTreeview.Context_Group.Items[0].Selected)
			{
				// FindObjectExist allows one find form at a time. It is set here and reset through
				// the CloseForm handler on m_parent. The form's search event is wired to the group
				// search.
				if(m_parent.FindObjectExist == false)
				{
					m_parent.FindObjectExist = true;
					// FindForm 위치찾기.
					Screen ParentScreen = Screen.FromControl(m_parent);
					FindObjectForm = new FindForm(ParentScreen, 0);
					FindObjectForm.FindNode += new FindForm.OnFind(NodeFindForm_FindNode_In_GROUP);
					FindObjectForm.CloseForm += new FindForm.OnClose(m_parent.Close_FindObjectFormStatus); // FindForm이 종료됬을 경우 FindForm 상태를 FALSE로 확인시키도록 FindForm에 정의된 Event에 연결

					FindObjectForm.Show();
				}
			}
				/*
						Expand All Group
				*/
			if(m_parent.CustomDeviceTreeview.Context_Group.Items[1].Selected)
			{
				// Expand and Collapse act on the tree's SelectedNode, not on the node at the click
				// point, so a node must be selected.
				m_parent.CustomDeviceTreeview.treeView.SelectedNode.ExpandAll();
			}
				/*
						Collapse All Group
				*/
			if(m_parent.CustomDeviceTreeview.Context_Group.Items[2].Selected)
			{
				m_parent.CustomDeviceTreeview.treeView.SelectedNode.Collapse();
			}
		}

		// GroupNodeInfo에 대한 FindObject 이벤트
		private void NodeFindForm_FindNode_In_GROUP(Boolean IsDown, String text)
		{
			// The not-found dialog is built up front and shown modally only when the search fails.
			// IsDown picks the forward search; otherwise the backward one runs.
			Screen ParentScreen = Screen.FromControl(m_parent);
			OneBtnForm ob = new OneBtnForm(Language.GetInstance().GetText("IDS_CMS_SEARCH_ERROR"), MSG_IMAGE_TYPE.WARNING_IMAGE, ParentScreen);
			ob.TopMost = true;
			ob.MessageText = Language.GetInstance().GetText("IDS_CMS_TEXT_NOT_FOUND");
			if(IsDown)
			{
				if(TreeNodeNextFind_In_GROUP(text))
				{
					m_parent.CustomDeviceTreeview.treeView.Focus();
				}
				else
				{
					ob.ShowDialog();
				}
			}
			else
			{
				if(TreeNodePrevFind_In_GROUP(text))
				{
					m_parent.CustomDeviceTreeview.treeView.Focus();
				}
				else
				{
					ob.ShowDialog();
				}
			}
		}

		/// <summary>
		/// Searches forward from the selected node, or from the first root when nothing is
		/// selected, and returns false on an empty tree. Each step goes to the first child, else
		/// the next sibling, else the parent's next sibling, else the grandparent's next sibling. A
		/// climb stops when that ancestor is at level 0, so the search never crosses into another
		/// root. The first case-insensitive substring match becomes the selection.
		/// </summary>
		private Boolean TreeNodeNextFind_In_GROUP(String NodeText)
		{
			// These placeholder nodes are replaced before they are read.
			TreeNode pNodeTemp = new TreeNode();
			TreeNode pNode = new TreeNode();

			//선택된 Node 부터 카운트
			if(m_parent.CustomDeviceTreeview.treeView.SelectedNode != null)
			{
				pNodeTemp = m_parent.CustomDeviceTreeview.treeView.SelectedNode;
			}
			else
			{
				if(m_parent.CustomDeviceTreeview.treeView.Nodes.Count > 0)
				{
					pNodeTemp = m_parent.CustomDeviceTreeview.treeView.Nodes[0];
				}
				else
					return false;
			}

			// The first step is taken before the loop, so the starting node itself is never tested
			// and a repeated search moves past the current match.
			if(pNodeTemp.FirstNode != null)
			{
				pNode = pNodeTemp.FirstNode;
			}
			else if(pNodeTemp.NextNode != null)
			{
				pNode = pNodeTemp.NextNode;
			}
			else if(pNodeTemp.Parent != null && pNodeTemp.Parent.NextNode != null)
			{
				// Example: the selected node is the last child of the last group under a single
				// root. Its parent has no next sibling and the root has none either, so every
				// climb fails, pNode becomes null and the method returns false.
				if(pNodeTemp.Parent.Level == 0)
					pNode = null;
				else
					pNode = pNodeTemp.Parent.NextNode;
			}
			else if(pNodeTemp.Parent != null && pNodeTemp.Parent.Parent != null && pNodeTemp.Parent.Parent.NextNode != null)
			{
				if(pNodeTemp.Parent.Parent.Level == 0)
					pNode = null;
				else
					pNode = pNodeTemp.Parent.Parent.NextNode;
			}
			else
			{
				pNode = null;
			}

			while(pNode != null)
			{
				String CheckNode = pNode.Text.ToLower();
				NodeText = NodeText.ToLower();

				// The match is a substring test on lower-cased text, so "cam" finds a node titled
				// "Front Camera".
				Int32 iIndex = CheckNode.IndexOf(NodeText);
				if(iIndex >= 0)
				{
					// Moving the selection to the match lets the next call continue from here.
					m_parent.CustomDeviceTreeview.treeView.SelectedNode = pNode;
					return true;
				}

				// The loop advances with the same child, sibling and two-level climb rules as the
				// first step. A node deeper than two levels below its group can end the walk early
				// when its ancestors have no further siblings.
				if(pNode.FirstNode != null)
				{
					pNode = pNode.FirstNode;
				}
				else if(pNode.NextNode != null)
				{
					pNode = pNode.NextNode;
				}
				else if(pNode.Parent != null && pNode.Parent.NextNode != null)
				{
					if(pNode.Parent.Level == 0 )
						pNode = null;
					else
						pNode = pNode.Parent.NextNode;
				}
				else if(pNode.Parent != null && pNode.Parent.Parent != null && pNode.Parent.Parent.NextNode != null)
				{
					if(pNode.Parent.Parent.Level == 0)
						pNode = null;
					else
						pNode = pNode.Parent.Parent.NextNode;
				}
				else
				{
					pNode = null;
				}
			}

			return false;
		}
		#endregion
        
    }
}
