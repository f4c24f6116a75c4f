/*
 * Helpers for the configuration manager's WPF views. One method routes data-grid column-header
 * clicks either to messenger popups or to a combo-box dialog that bulk-edits the selected
 * media-server rows. Others walk EnhancedTreeViewItem trees to refresh display names or index
 * nodes by UID, convert between LANGUAGE_TYPE values and culture codes, and copy layouts between
 * Layout objects and an XScreen. The layout-tree builder calls GetAllChildrenFromASite to learn
 * which site channels are not recorders, then hangs Camera, Sensor and Relay models under every
 * Layout that references them. All members are static and keep no state of their own; they reach
 * shared services through App.GetContainer(), App.GetUseDeviceName() and DataCenter.GetInstance().
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using CommonLib;
using CommonLib.Channels;
using ChannelNode = CommonLib.Channels.SiteTable.ChannelNode;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using Unity;
using XScreenCtrl;

namespace ConfigurationManager.Infrastructure
{
    public partial class CMCommUtil
    {
        /// <summary>
        /// Routes a header click by the grid's Name and the header's DisplayIndex. DisplayIndex is
        /// the column's current on-screen position, so reordering columns changes which column
        /// triggers an action. Grid names not listed below, and positions not listed for a grid, do
        /// nothing.
        /// </summary>
        public static void ActForDataGridColumnClick(DataGrid dg, DataGridColumnHeader dep)
        {
            if (dg.Name == "dataGrid_Camera_org")
            {
                switch (dep.DisplayIndex)
                {
                    case 4: case 5: case 6:
                        {

                        }
                        break;
                }
            }
            else if(dg.Name == "dataGrid_Camera")
            {
                switch(dep.DisplayIndex)
                {
                    // For the camera grid only positions 3, 4, 6 and 8 open a popup, and the
                    // header object is handed to the messenger unchanged.
                    case 3: case 4: case 6: case 8: 
                        {
                            // The messenger is resolved from the Unity container on every click.
                            // Each grid branch calls its own PopCameraResolutionOneDlg method.
                            var messengerService = App.GetContainer().Resolve<IMessengerService>();
                            messengerService.PopCameraResolutionOneDlgCamera(dep);
                        }
                        break;
                }
            }
            else if (dg.Name == "dataGrid_High")
            {
                switch (dep.DisplayIndex)
                {
                    // The High, Low and Rec grids share the same active positions, 3 to 7 and 9 to
                    // 11, and any other position, including 8, is ignored.
                    case 3: case 4: case 5: case 6: case 7: case 9: case 10: case 11:
                        {
                            var messengerService = App.GetContainer().Resolve<IMessengerService>();
                            messengerService.PopCameraResolutionOneDlgHigh(dep);
                        }
                        break;
                }
            }
            else if (dg.Name == "dataGrid_Low")
            {
                switch (dep.DisplayIndex)
                {
                    case 3: case 4: case 5: case 6: case 7: case 9: case 10: case 11:
                        {
                            var messengerService = App.GetContainer().Resolve<IMessengerService>();
                            messengerService.PopCameraResolutionOneDlgLow(dep);
                        }
                        break;
                }
            }
            else if (dg.Name == "dataGrid_Rec")
            {
                switch (dep.DisplayIndex)
                {
                    case 3: case 4: case 5: case 6: case 7: case 9: case 10: case 11:
                        {
                            var messengerService = App.GetContainer().Resolve<IMessengerService>();
                            messengerService.PopCameraResolutionOneDlgRec(dep);
                        }
                        break;
                }
            }
            else if (dg.Name == "dgMSCameraRecSetup")
            {
                // Bulk-edit branch. It needs the DataContext, which is passed as the dialog owner,
                // and a non-empty selection; otherwise the click is ignored.
                if (dg.DataContext != null)
                {
                    if (dg.SelectedItems != null)
                    {
                        // Cast is lazy, so every selected item must be a MediaServerModel or an
                        // InvalidCastException surfaces when Count() or a later loop enumerates
                        // it. Each of those steps enumerates SelectedItems again.
                        IEnumerable<MediaServerModel> mediaServerModels = dg.SelectedItems.Cast<MediaServerModel>();
                        if (mediaServerModels.Count() > 0)
                        {
                            // One ComboBoxViewModel serves whichever column was clicked. It is
                            // disposed after the branch, including when the position matches no
                            // column and no dialog is shown.
                            ViewModel.ComboBoxViewModel boxViewModel = new ViewModel.ComboBoxViewModel();
                            var dialogService = App.GetContainer().Resolve<IDialogService>();
                            // Position 2 edits AudioRecording. The choices come from the first
                            // selected row only; the other rows' option lists are not consulted.
                            if (dep.DisplayIndex == 2)
                            {
                                boxViewModel.SourceValues = mediaServerModels.ElementAtOrDefault(0).OnOff;
                                // The dialog always opens with the first option preselected, not
                                // the row's current value. SourceValues must hold at least one
                                // entry or indexing [0] throws.
                                boxViewModel.SelectedValue = boxViewModel.SourceValues[0];
                                // Only a true dialog result writes back, and the chosen value is
                                // then assigned to every selected row. For example, picking a
                                // value with three rows selected sets it on all three.
                                if (dialogService.ShowDialog(dg.DataContext, boxViewModel).Value)
                                {
                                    foreach (var mediaServerModel in mediaServerModels)
                                    {
                                        mediaServerModel.AudioRecording = boxViewModel.SelectedValue;
                                    }
                                }
                            }
                            else if (dep.DisplayIndex == 3 || dep.DisplayIndex == 5)
                            {
                                // Positions 3 and 5 share the FrameTypes option list: 3 writes
                                // NormalMPEG and 5 writes EventMPEG.
                                boxViewModel.SourceValues = mediaServerModels.ElementAtOrDefault(0).FrameTypes;
                                boxViewModel.SelectedValue = boxViewModel.SourceValues[0];

                                if (dialogService.ShowDialog(dg.DataContext, boxViewModel).Value)
                                {
                                    foreach (var mediaServerModel in mediaServerModels)
                                    {
                                        if (dep.DisplayIndex == 3)
                                            mediaServerModel.NormalMPEG = boxViewModel.SelectedValue;
                                        else
                                            mediaServerModel.EventMPEG = boxViewModel.SelectedValue;
                                    }
                                }
                            }
                            else if (dep.DisplayIndex == 4 || dep.DisplayIndex == 6)
                            {
                                // Positions 4 and 6 share the RecordingFps option list: 4 writes
                                // NormalMJPEG and 6 writes EventMJPEG.
                                boxViewModel.SourceValues = mediaServerModels.ElementAtOrDefault(0).RecordingFps;
                                boxViewModel.SelectedValue = boxViewModel.SourceValues[0];

                                if (dialogService.ShowDialog(dg.DataContext, boxViewModel).Value)
                                {
                                    foreach (var mediaServerModel in mediaServerModels)
                                    {
                                        if (dep.DisplayIndex == 4)
                                            mediaServerModel.NormalMJPEG = boxViewModel.SelectedValue;
                                        else
                                            mediaServerModel.EventMJPEG = boxViewModel.SelectedValue;
                                    }
                                }
                            }
                            else if (dep.DisplayIndex == 8)
                            {
                                // Position 8 picks from LstRetensions and writes Retension.
                                // Position 7 and any other unlisted position fall through with no
                                // dialog.
                                boxViewModel.SourceValues = mediaServerModels.ElementAtOrDefault(0).LstRetensions;
                                boxViewModel.SelectedValue = boxViewModel.SourceValues[0];

                                if (dialogService.ShowDialog(dg.DataContext, boxViewModel).Value)
                                {
                                    foreach (var mediaServerModel in mediaServerModels)
                                    {
                                        mediaServerModel.Retension = boxViewModel.SelectedValue;
                                    }
                                }
                            }

                            boxViewModel.Dispose();
                        }
                    }
                }
            }
            else if (dg.Name == "dgMSEventRecSetup")
            {
                if (dg.DataContext != null)
                {
                    if (dg.SelectedItems != null)
                    {
                        IEnumerable<MediaServerModel> mediaServerModels = dg.SelectedItems.Cast<MediaServerModel>();
                        if (mediaServerModels.Count() > 0)
                        {
                            ViewModel.ComboBoxViewModel boxViewModel = new ViewModel.ComboBoxViewModel();
                            var dialogService = App.GetContainer().Resolve<IDialogService>();
                            // Event grid. The pre-event columns are 2 (MotionPre), 4 (SensorPre),
                            // 6 (VideoLossPre), 7 (VAPre) and 9 (AudioPre), and all of them choose
                            // from the first row's PreEventRecDuration list.
                            if (dep.DisplayIndex == 2 || dep.DisplayIndex == 4 || dep.DisplayIndex == 6 || dep.DisplayIndex == 7 || dep.DisplayIndex == 9)
                            {
                                boxViewModel.SourceValues = mediaServerModels.ElementAtOrDefault(0).PreEventRecDuration;
                                boxViewModel.SelectedValue = boxViewModel.SourceValues[0];

                                if (dialogService.ShowDialog(dg.DataContext, boxViewModel).Value)
                                {
                                    foreach (var mediaServerModel in mediaServerModels)
                                    {
                                        if (dep.DisplayIndex == 2)
                                            mediaServerModel.MotionPre = boxViewModel.SelectedValue;
                                        else if (dep.DisplayIndex == 4)
                                            mediaServerModel.SensorPre = boxViewModel.SelectedValue;
                                        else if (dep.DisplayIndex == 6)
                                            mediaServerModel.VideoLossPre = boxViewModel.SelectedValue;
                                        else if (dep.DisplayIndex == 7)
                                            mediaServerModel.VAPre = boxViewModel.SelectedValue;
                                        else if (dep.DisplayIndex == 9)
                                            mediaServerModel.AudioPre = boxViewModel.SelectedValue;
                                    }
                                }
                            }
                            else if (dep.DisplayIndex == 3 || dep.DisplayIndex == 5 || dep.DisplayIndex == 8 || dep.DisplayIndex == 10)
                            {
                                // The post-event columns are 3, 5, 8 and 10; they choose from
                                // PostEventRecDuration and write MotionPost, SensorPost, VAPost
                                // and AudioPost respectively. For example, clicking position 8
                                // with two rows selected sets VAPost on both rows.
                                boxViewModel.SourceValues = mediaServerModels.ElementAtOrDefault(0).PostEventRecDuration;
                                boxViewModel.SelectedValue = boxViewModel.SourceValues[0];

                                if (dialogService.ShowDialog(dg.DataContext, boxViewModel).Value)
                                {
                                    foreach (var mediaServerModel in mediaServerModels)
                                    {
                                        if (dep.DisplayIndex == 3)
                                            mediaServerModel.MotionPost = boxViewModel.SelectedValue;
                                        else if (dep.DisplayIndex == 5)
                                            mediaServerModel.SensorPost = boxViewModel.SelectedValue;
                                        else if (dep.DisplayIndex == 8)
                                            mediaServerModel.VAPost = boxViewModel.SelectedValue;
                                        else if (dep.DisplayIndex == 10)
                                            mediaServerModel.AudioPost = boxViewModel.SelectedValue;
                                    }
                                }
                            }

                            boxViewModel.Dispose();
                        }
                    }
                }
            }
        }


        /// <summary>
        /// RefreshDeviceAndCameraName
        /// </summary>
        /// <param name="treeViewItem"></param>
        public static void RefreshDeviceAndCameraName(EnhancedTreeViewItem treeViewItem)
        {
            // Recursively rewrites display names across the tree, parent before children. The
            // exact-type checks matter: a subclass of BackupModel, or a subclass of UnitModel
            // other than MediaServerModel, keeps its name, though its children are still visited.
            if (treeViewItem.GetType() == typeof(BackupModel))
            {
                BackupModel backupModel = (BackupModel)treeViewItem;
                // Only UNIT backup nodes are renamed; other backup node types keep their Name.
                if (backupModel.modelType == BackupModel.MODEL_TYPE.UNIT)
                {
                    // With device names enabled, a Recorder of exact type, or any Camera including
                    // subclasses, shows Name2. Any other unit, or any unit when device names are
                    // disabled, falls back to Unit.Name.
                    if (App.GetUseDeviceName())
                    {
                        {
                            if (backupModel.Unit.GetType() == typeof(Recorder))
                                backupModel.Name = ((Recorder)backupModel.Unit).Name2;
                            else if (backupModel.Unit is Camera)
                                backupModel.Name = ((Camera)backupModel.Unit).Name2;
                            else
                                backupModel.Name = backupModel.Unit.Name;
                        }
                    }
                    else
                    {
                        backupModel.Name = backupModel.Unit.Name;
                    }
                }
            }
            else if(treeViewItem.GetType() == typeof(UnitModel) || treeViewItem.GetType() == typeof(MediaServerModel))
            {
                // MediaServerModel passes through this cast, so it derives from UnitModel. Both
                // kinds take NameWithoutIP as their Name.
                UnitModel unitModel = (UnitModel)treeViewItem;
                unitModel.Name = unitModel.NameWithoutIP;
            }
       
            // Children is read without a null check, so every node reached must have a non-null
            // Children collection.
            for(int i = 0; i < treeViewItem.Children.Count; i++)
            {
                RefreshDeviceAndCameraName(treeViewItem.Children[i]);
            }
        }

        /// <summary>
        /// GetLinearUnitModelsFromRootUnitModels
        /// </summary>
        /// <param name="rootUnitModels"></param>
        /// <param name="linearUnitModels"></param>
        public static void GetLinearUnitModelsFromRootUnitModels(ObservableCollection<EnhancedTreeViewItem> rootUnitModels, ref Dictionary<Guid, List<UnitModel>> linearUnitModels)
        {
            // Adds every node of the given forest, depth first, to the caller's dictionary keyed
            // by UID. A UID that appears in several places, such as a camera hung under several
            // layouts by SortUnitListAsUnitModelsForLayoutTree, collects every occurrence in tree
            // order. Existing entries are kept and appended to, so calling twice with the same
            // dictionary doubles each list. The foreach casts each item to UnitModel, so a node of
            // another type throws.
            foreach (UnitModel unitModel in rootUnitModels)
            {
                if (!linearUnitModels.ContainsKey(unitModel.UID))
                    linearUnitModels[unitModel.UID] = new List<UnitModel>();

                linearUnitModels[unitModel.UID].Add(unitModel);
                if (unitModel.Children != null && unitModel.Children.Count > 0)
                {
                    GetLinearUnitModelsFromRootUnitModels(unitModel.Children, ref linearUnitModels);
                }
            }
        }

        /// <summary>
        /// GetLinearUnitModelsFromRootUnitModels (Concurrent Dictionary )
        /// </summary>
        /// <param name="rootUnitModels"></param>
        /// <param name="linearUnitModels"></param>
        public static void GetLinearUnitModelsFromRootUnitModels(ObservableCollection<EnhancedTreeViewItem> rootUnitModels, ref ConcurrentDictionary<Guid, List<UnitModel>> linearUnitModels)
        {
            // Same depth-first walk and append rules as the Dictionary overload; only the
            // dictionary type differs.
            foreach (UnitModel unitModel in rootUnitModels)
            {
                if (!linearUnitModels.ContainsKey(unitModel.UID))
                    linearUnitModels[unitModel.UID] = new List<UnitModel>();

                linearUnitModels[unitModel.UID].Add(unitModel);
                if (unitModel.Children != null && unitModel.Children.Count > 0)
                {
                    GetLinearUnitModelsFromRootUnitModels(unitModel.Children, ref linearUnitModels);
                }
            }
        }


        /// <summary>
        /// GetCultureCodeFromLanguageType
        /// </summary>
        /// <param name="languageType"></param>
        /// <returns></returns>
        public static string GetCultureCodeFromLanguageType(LANGUAGE_TYPE languageType)
        {
            // Returned as an empty string for any value that has no case below, such as UNKNOWN.
            string langCode = "";

            // Each code here is matched exactly by GetLanguageTypeFromCultureCode, so a round trip
            // through both methods returns the original value for all 24 listed languages. NO maps
            // to nn-NO and SR to the Cyrillic sr-Cyrl-CS, so those are the exact strings the
            // reverse lookup expects.
            switch (languageType)
            {
                case LANGUAGE_TYPE.BG:
                    {
                        langCode = "bg-BG";
                    }
                    break;
                case LANGUAGE_TYPE.CH:
                    {
                        langCode = "zh-CN";
                    }
                    break;
                case LANGUAGE_TYPE.HR:
                    {
                        langCode = "hr-HR";
                    }
                    break;
                case LANGUAGE_TYPE.CZ:
                    {
                        langCode = "cs-CZ";
                    }
                    break;
                case LANGUAGE_TYPE.DA:
                    {
                        langCode = "da-DK";
                    }
                    break;
                case LANGUAGE_TYPE.NL:
                    {
                        langCode = "nl-NL";
                    }
                    break;
                case LANGUAGE_TYPE.EN:
                    {
                        langCode = "en-US";
                    }
                    break;
                case LANGUAGE_TYPE.FI:
                    {
                        langCode = "fi-FI";
                    }
                    break;
                case LANGUAGE_TYPE.FR:
                    {
                        langCode = "fr-FR";
                    }
                    break;
                case LANGUAGE_TYPE.DE:
                    {
                        langCode = "de-DE";
                    }
                    break;
                case LANGUAGE_TYPE.GR:
                    {
                        langCode = "el-GR";
                    }
                    break;
                case LANGUAGE_TYPE.HU:
                    {
                        langCode = "hu-HU";
                    }
                    break;
                case LANGUAGE_TYPE.IT:
                    {
                        langCode = "it-IT";
                    }
                    break;
                case LANGUAGE_TYPE.JP:
                    {
                        langCode = "ja-JP";
                    }
                    break;
                case LANGUAGE_TYPE.KR:
                    {
                        langCode = "ko-KR";
                    }
                    break;
                case LANGUAGE_TYPE.NO:
                    {
                        langCode = "nn-NO";
                    }
                    break;
                case LANGUAGE_TYPE.PL:
                    {
                        langCode = "pl-PL";
                    }
                    break;
                case LANGUAGE_TYPE.PT:
                    {
                        langCode = "pt-PT";
                    }
                    break;
                case LANGUAGE_TYPE.RO:
                    {
                        langCode = "ro-RO";
                    }
                    break;
                case LANGUAGE_TYPE.RU:
                    {
                        langCode = "ru-RU";
                    }
                    break;
                case LANGUAGE_TYPE.SR:
                    {
                        langCode = "sr-Cyrl-CS";
                    }
                    break;
                case LANGUAGE_TYPE.ES:
                    {
                        langCode = "es-ES";
                    }
                    break;
                case LANGUAGE_TYPE.SE:
                    {
                        langCode = "sv-SE";
                    }
                    break;
                case LANGUAGE_TYPE.TR:
                    {
                        langCode = "tr-TR";
                    }
                    break;
            }
            //             bulgaria - bg ( Bulgarian )
            // china - cn ( Chinese )
            // Croatia - hr ( Croatian )
            // Czech - cz ( Czech )
            // denmark - da ( Danish )
            // netherlands - nl ( Dutch )
            // england - en ( English )
            // finland - fi ( Finnish )
            // france - fr ( French )
            // germany - de ( German )
            // greece - gr ( Greek )
            // hungary - hu ( Hungarian )
            // italy - it ( Italian )
            // japan - jp ( Japanese )
            // korea - kr ( Korean )
            // norway - no ( Norwegian )
            // poland - pl ( Polish )
            // portugal - pt ( Portuguese )
            // romania - ro ( Romanian )
            // russia - ru ( Russian )
            // serbia - sr ( Serbian )
            // spain - es ( Spain )
            // sweden - se ( Swedish )
            // turkey - tr ( Turkish )

            return langCode;
        }


        /// <summary>
        /// GetLanguageTypeFromCultureCode
        /// </summary>
        /// <param name="curtureCode"></param>
        /// <returns></returns>
        public static LANGUAGE_TYPE GetLanguageTypeFromCultureCode(string curtureCode)
        {
            // Uses string.Equals, which is ordinal and case-sensitive, so "en-us" or "nb-NO"
            // yields UNKNOWN. A null code throws because Equals is called on it. The tests run top
            // to bottom and the first match wins.
            return curtureCode.Equals("bg-BG") ? LANGUAGE_TYPE.BG :
                   curtureCode.Equals("zh-CN") ? LANGUAGE_TYPE.CH :
                   curtureCode.Equals("hr-HR") ? LANGUAGE_TYPE.HR :
                   curtureCode.Equals("cs-CZ") ? LANGUAGE_TYPE.CZ :
                   curtureCode.Equals("da-DK") ? LANGUAGE_TYPE.DA :
                   curtureCode.Equals("nl-NL") ? LANGUAGE_TYPE.NL :
                   curtureCode.Equals("en-US") ? LANGUAGE_TYPE.EN :
                   curtureCode.Equals("fi-FI") ? LANGUAGE_TYPE.FI :
                   curtureCode.Equals("fr-FR") ? LANGUAGE_TYPE.FR :
                   curtureCode.Equals("de-DE") ? LANGUAGE_TYPE.DE :
                   curtureCode.Equals("el-GR") ? LANGUAGE_TYPE.GR :
                   curtureCode.Equals("hu-HU") ? LANGUAGE_TYPE.HU :
                   curtureCode.Equals("it-IT") ? LANGUAGE_TYPE.IT :
                   curtureCode.Equals("ja-JP") ? LANGUAGE_TYPE.JP :
                   curtureCode.Equals("ko-KR") ? LANGUAGE_TYPE.KR :
                   curtureCode.Equals("nn-NO") ? LANGUAGE_TYPE.NO :
                   curtureCode.Equals("pl-PL") ? LANGUAGE_TYPE.PL :
                   curtureCode.Equals("pt-PT") ? LANGUAGE_TYPE.PT :
                   curtureCode.Equals("ro-RO") ? LANGUAGE_TYPE.RO :
                   curtureCode.Equals("ru-RU") ? LANGUAGE_TYPE.RU :
                   curtureCode.Equals("sr-Cyrl-CS") ? LANGUAGE_TYPE.SR :
                   curtureCode.Equals("es-ES") ? LANGUAGE_TYPE.ES :
                   curtureCode.Equals("sv-SE") ? LANGUAGE_TYPE.SE :
                   curtureCode.Equals("tr-TR") ? LANGUAGE_TYPE.TR :
                   LANGUAGE_TYPE.UNKNOWN;
        }

        /// <summary>
        /// SetLayoutInfoByXScreen
        /// </summary>
        public static void SetLayoutInfoByXScreen(ref Layout settingLayout, XScreen xscreen)
        {
            // Copies the XScreen's current layout into settingLayout field by field. settingLayout
            // keeps its identity and any fields not listed, and the ref parameter itself is never
            // reassigned.
            Layout xLayout = xscreen.GetLayout();
            settingLayout.m_nScreenMode = xLayout.m_nScreenMode;
            settingLayout.m_nPattern = xLayout.m_nPattern;
            settingLayout.m_lstCamGUID = xLayout.m_lstCamGUID;
            settingLayout.m_lstProfileID = xLayout.m_lstProfileID;
            // Only the three map modes fetch map data; in every other mode m_lstMap is left as it
            // was.
            if (settingLayout.m_nScreenMode == SCREEN_MODE.MAP_1P || settingLayout.m_nScreenMode == SCREEN_MODE.MAP_4P || settingLayout.m_nScreenMode == SCREEN_MODE.MAP_FULL)
            {
                CommonLib.Control.MapLayout mapLay = new CommonLib.Control.MapLayout();
                mapLay.m_MapCommand = MAP_SETUP_COMMAND.SELECTED;

                // The SELECTED map request must return a Layout or this cast throws, and only its
                // m_lstMap is used.
                Layout xLayouts = (Layout)xscreen.RequestMapSet(mapLay);
                // The existing list is emptied before its reference is replaced, so any other
                // holder of that old list sees it empty afterwards.
                settingLayout.m_lstMap.Clear();
                settingLayout.m_lstMap = xLayouts.m_lstMap;
            }
        }


        /// <summary>
        /// SetXScreenByLayout
        /// </summary>
        /// <param name="settingLayout"></param>
        /// <param name="xscreen"></param>
        public static void SetXScreenByLayout(ref Layout settingLayout, XScreen xscreen)
        {
            // A null layout leaves the screen untouched.
            if (settingLayout != null)
            {
                // The layout is applied first, with false as the second argument, and the map
                // command below follows it.
                xscreen.SetLayout(settingLayout, false);

                // Every mode except MODE_1P, map modes included, then gets a CLEAR map command
                // with no selected map (SelectedMID -1 and an empty Uuid). MODE_1P skips this
                // command.
                if (settingLayout.m_nScreenMode != SCREEN_MODE.MODE_1P)
                {
                    CommonLib.Control.MapLayout mapLayout = new CommonLib.Control.MapLayout();
                    mapLayout.SelectedMID = -1;
                    mapLayout.Uuid = Guid.Empty;
                    mapLayout.m_MapCommand = MAP_SETUP_COMMAND.CLEAR;

                    xscreen.RequestMapSet(mapLayout);
                }
            }
        }

        /// <summary>
        /// GetAllChildrenInASiteNode
        /// </summary>
        /// <param name="channelNode"></param>
        /// <returns>serverNodes - cameraNodes </returns>
        public static List<ChannelNode> GetAllChildrenFromASite(ChannelNode channelNode)
        {
            // Collects every descendant of channelNode, excluding channelNode itself, level by
            // level. Example: a site with children R1 (a recorder) and C3, where R1 has children
            // C1 and C2, collects R1, C3, C1, C2. The stable OrderBy then puts recorders first and
            // keeps the collected order within each group, giving R1, C3, C1, C2; a recorder found
            // at level 2 would move ahead of C3.
            List<ChannelNode> childrenNodes = new List<ChannelNode>();

            // ToList makes a new list, so the walk never modifies channelNode.m_lstChild.
            List<ChannelNode> recursiveChildrenNodes = channelNode.m_lstChild.ToList();
            if (recursiveChildrenNodes == null) return null;

            // Each pass appends the current level, gathers all of its children into a fresh list
            // and makes that the next level. The loop ends when a level is empty, so a leaf
            // channelNode returns an empty list.
            while (true)
            {
                if (recursiveChildrenNodes.Count == 0)
                {
                    break;
                }

                childrenNodes.AddRange(recursiveChildrenNodes);

                List<ChannelNode> recursiveChildrenNodesTemp = new List<ChannelNode>();

                for (int j = 0; j < recursiveChildrenNodes.Count(); j++)
                {
                    recursiveChildrenNodesTemp.AddRange(recursiveChildrenNodes[j].m_lstChild);
                }
                recursiveChildrenNodes = new List<ChannelNode>();
                recursiveChildrenNodes.AddRange(recursiveChildrenNodesTemp);
            }

            // @레이아웃 설정을 위해 서버 노드(RW) -> 카메라 노드(RD) 순서로 정렬
            return childrenNodes.OrderBy(x => (x.m_nChannelType == CHANNEL_TYPE.RECORDER) ? 1 : 2).ToList();
        }

        /// <summary>
        /// SortUnitListAsUnitModelsForLayoutTree
        /// </summary>
        /// <param name="units"></param>
        public static ObservableCollection<EnhancedTreeViewItem> SortUnitListAsUnitModelsForLayoutTree(IEnumerable<BaseObj> units, EnhancedTreeViewItem rootItem)
        {
            // The root's existing children are discarded. The returned collection is
            // rootItem.Children itself, refilled with the top-level layouts.
            rootItem.Children.Clear();

            // Initial
            var layoutModels = from e in units
                               where e.GetType() == typeof(Layout)
                               orderby ((BaseConfig)e).Name
                               select new UnitModel((BaseConfig)e);
            // result holds layouts first, sorted by Name, then devices sorted by CreateTime. This
            // order matters because the first loop must see every layout before it looks up any
            // device in hasCameraLayouts.
            List<UnitModel> result = layoutModels.ToList();


            // Camera matches subclasses through "is", while Sensor and Relay must be the exact
            // type. Every model is built fresh, so each call returns new UnitModel objects.
            var cameraModels = from e in units
                               where e is Camera || e.GetType() == typeof(Sensor) || e.GetType() == typeof(Relay)
                               orderby ((BaseUnit)e).CreateTime
                               select new UnitModel(e);

            result.AddRange(cameraModels.ToList());

            // Maps a parent UID to the children waiting to be attached in the second pass: layouts
            // nested under another layout, or devices under a layout.
            Dictionary<Guid, ObservableCollection<EnhancedTreeViewItem>> parentIDDictionary = new Dictionary<Guid, ObservableCollection<EnhancedTreeViewItem>>();

            // Maps a device UID to the distinct layouts that reference it, either through a camera
            // slot or through a map entry.
            Dictionary<Guid, List<UnitModel>> hasCameraLayouts = new Dictionary<Guid, List<UnitModel>>();

            // Devices are linked only if they are non-recorder nodes somewhere under the default
            // site. cameraList serves as a set of those UUIDs, with each key mapped to itself.
            SiteTable VLCSiteTable = DataCenter.GetInstance().GetSiteTable(DEF_VALUE.DEFAULT_SITE_UID); 
            ChannelNode siteNode = VLCSiteTable.GetNode(DEF_VALUE.DEFAULT_SITE_UID);
            List<ChannelNode> lstCameraServerNodes =
             GetAllChildrenFromASite(siteNode).Where(x => x.m_nChannelType != CHANNEL_TYPE.RECORDER).ToList();

            Dictionary<Guid, Guid> cameraList = new Dictionary<Guid, Guid>();
            foreach (var node in lstCameraServerNodes)
            {
                cameraList[node.m_Uuid] = node.m_Uuid;
            }

            // First pass. For each layout, it records which site devices the layout references and
            // files the layout under its parent. For each device, it appends the device to the
            // pending child list of every layout that referenced it.
            for (int i = 0; i < result.Count; i++)
            {
                UnitModel unitModel = result[i];
                if (unitModel.UnitType == typeof(Layout))
                {
                    foreach (var camGUID in ((Layout)unitModel.Unit).m_lstCamGUID)
                    {
                        if (cameraList.ContainsKey(camGUID))
                        {
                            // Empty slot GUIDs are skipped.
                            if (camGUID != Guid.Empty)
                            {
                                if (!hasCameraLayouts.ContainsKey(camGUID))
                                {
                                    hasCameraLayouts[camGUID] = new List<UnitModel>();
                                }
                                // A camera shown in several slots adds the layout once.
                                if (!hasCameraLayouts[camGUID].Exists(u => u.UID == unitModel.UID))
                                {
                                    hasCameraLayouts[camGUID].Add(unitModel);
                                }
                            }
                        }
                    }

                    // A map entry links a device only for the CAMERA, SPEAKER, SENSOR and RELAY
                    // entry types, and only when its GUID is in cameraList; other entry types are
                    // ignored.
                    foreach (var map in ((Layout)unitModel.Unit).m_lstMap)
                    {
                        foreach (var entry in map.m_lstEntry)
                        {
                            if (entry.m_nEntryType == MAP_OBJECT_TYPE.CAMERA ||
                                entry.m_nEntryType == MAP_OBJECT_TYPE.SPEAKER ||
                                entry.m_nEntryType == MAP_OBJECT_TYPE.SENSOR ||
                                entry.m_nEntryType == MAP_OBJECT_TYPE.RELAY)
                            {
                                if (cameraList.ContainsKey(entry.m_nEntryGUID))
                                {
                                    if (!hasCameraLayouts.ContainsKey(entry.m_nEntryGUID))
                                    {
                                        hasCameraLayouts[entry.m_nEntryGUID] = new List<UnitModel>();
                                    }
                                    // A layout can place the same device on several maps or
                                    // several times on one map, so a layout is added once per
                                    // device here, as in the camera-GUID loop above.
                                    if (!hasCameraLayouts[entry.m_nEntryGUID].Exists(u => u.UID == unitModel.UID))
                                    {
                                        hasCameraLayouts[entry.m_nEntryGUID].Add(unitModel);
                                    }
                                }
                            }
                        }
                    }

                    // Layouts directly under the management root become top-level items. Any other
                    // layout waits in parentIDDictionary and is attached in the second pass only
                    // if its parent is itself a model in result.
                    if (unitModel.ParentUuid == DEF_VALUE.DEFAULT_MGMT_UID)
                    {
                        rootItem.Children.Add(unitModel);
                        unitModel.Parent = rootItem;
                    }
                    else
                    {
                        if (!parentIDDictionary.ContainsKey(unitModel.ParentUuid))
                        {
                            parentIDDictionary[unitModel.ParentUuid] = new ObservableCollection<EnhancedTreeViewItem>();
                        }
                        parentIDDictionary[unitModel.ParentUuid].Add(unitModel);
                    }
                }
                else if (unitModel.UnitType == typeof(Camera) || unitModel.UnitType == typeof(Sensor) || unitModel.UnitType == typeof(Relay))
                {
                    // Example: camera X, referenced by layouts A and B, is appended to both A's
                    // and B's pending lists, so the same UnitModel object appears under two
                    // parents.
                    if (hasCameraLayouts.ContainsKey(unitModel.UID))
                    {
                        foreach (UnitModel item in hasCameraLayouts[unitModel.UID])
                        {
                            if (!parentIDDictionary.ContainsKey(item.UID))
                            {
                                parentIDDictionary[item.UID] = new ObservableCollection<EnhancedTreeViewItem>();
                            }
                            parentIDDictionary[item.UID].Add(unitModel);
                        }

                        // Removing the entry means a second model with the same UID would not be
                        // filed under these layouts.
                        hasCameraLayouts.Remove(unitModel.UID);
                    }
                }
            }

            // Second pass. Each model receives the children collected for its UID, or an empty
            // collection, and every non-layout item is disabled.
            for (int i = 0; i < result.Count; i++)
            {
                UnitModel unitModel = result[i];

                // Devices get IsEnabled false, while layouts keep their current value.
                if (unitModel.UnitType != typeof(Layout))
                {
                    unitModel.IsEnabled = false;
                }

                if (parentIDDictionary.ContainsKey(unitModel.UID))
                {
                    // The pending ObservableCollection itself becomes Children, and its entry is
                    // then removed from the dictionary.
                    unitModel.Children = parentIDDictionary[unitModel.UID];
                    for (int j = 0; j < unitModel.Children.Count; j++)
                    {
                        UnitModel child = (UnitModel)unitModel.Children[j];
                        // Parent is set once for each layout that holds the child. A device under
                        // several layouts therefore ends with Parent pointing at the last of them
                        // in result order, that is, by layout Name.
                        child.Parent = unitModel;
                    }
                    parentIDDictionary.Remove(unitModel.UID);
                }
                else
                {
                    unitModel.Children = new ObservableCollection<EnhancedTreeViewItem>();
                }
            }

            // Nested layouts and devices are reachable only through the Children chains built
            // above.
            return rootItem.Children;
        }
    }
}
