/*
 * Turns queued camera-control history into device log entries, runs a periodic status check,
 * writes debug traces of requests and responses, and passes requests and events on to connected
 * managers other than the ones that own them. A one-shot timer callback does the status check
 * every ten seconds. It optionally checks media status, then drains each history agent's queue
 * through PtzHistoryLog, which sends at most one REQ_SEND_UNIT_LOG request per agent to
 * MAN_UI_RDEV_CONTROL. The request and response tracers only format text for LogManager, and each
 * expects the first data item to have the type that matches its command. The two notify methods
 * build a new request or event object for every recipient but pass the data list on unchanged.
 */
using CommonLib;
using CommonLib.IManager;
using CommonLib.Channels;
using CommonLib.Control;
using LogLib;
using System;
using System.Collections.Generic;
using System.Threading;

namespace DllSystemMan {
    public partial class SystemMan : BaseFormMan {
        /// <summary>
        /// Builds one comma-separated, human-readable summary per history agent from every control
        /// command queued since the last run, and sends that summary as a single PTZ-operation unit
        /// log. Commands that map to no label add nothing. For example, a queue holding PTZ_UP and
        /// then PTZ_ZOOM_TELE gives "Up, ZoomIn".
        /// </summary>
        private void PtzHistoryLog() {
            // Only agents that GetUsingAgentList returns are visited, so history queued on any
            // other agent is neither read nor logged here.
            List<ControlHistory.HistoryAgent> agentList = m_CtrlHistory.GetUsingAgentList();
            uint curTick = Win32API.GetTickCount();

            foreach (ControlHistory.HistoryAgent agent in agentList) {
                BaseCommand cmd;
                // The text is reset for each agent, so one agent's log never carries entries from
                // another agent.
                string strLog = "";

                // Dequeues until Dequeue_Control returns null, which empties the agent's queue.
                // Each command is therefore summarised once, and a later run only sees commands
                // queued after this one.
                while ((cmd = agent.Dequeue_Control()) != null) {
                    // This compares exact runtime types, so an object of a class derived from
                    // PtzCtrl, ImageCamera or ImageFocusControl matches none of these branches and
                    // adds nothing.
                    if (cmd.GetType() == typeof(PtzCtrl)) {
                        // Within PTZ_PAN_TILT the action picks the label. Actions with no case
                        // here, such as a stop action, add nothing.
                        if (((PtzCtrl)cmd).m_nCommand == PTZ_COMMAND.PTZ_PAN_TILT) {
                            switch (((PtzCtrl)cmd).m_nAction) {
                                case PTZ_ACTION.PTZ_UP: strLog = strLog.Insert(strLog.Length, "Up, "); break;
                                case PTZ_ACTION.PTZ_DOWN: strLog = strLog.Insert(strLog.Length, "Down, "); break;
                                case PTZ_ACTION.PTZ_LEFT: strLog = strLog.Insert(strLog.Length, "Left, "); break;
                                case PTZ_ACTION.PTZ_RIGHT: strLog = strLog.Insert(strLog.Length, "Right, "); break;
                                case PTZ_ACTION.PTZ_LEFT_UP: strLog = strLog.Insert(strLog.Length, "UpLeft, "); break;
                                case PTZ_ACTION.PTZ_RIGHT_UP: strLog = strLog.Insert(strLog.Length, "UpRight, "); break;
                                case PTZ_ACTION.PTZ_LEFT_DOWN: strLog = strLog.Insert(strLog.Length, "DownLeft, "); break;
                                case PTZ_ACTION.PTZ_RIGHT_DOWN: strLog = strLog.Insert(strLog.Length, "DownRight, "); break;
                                // Two different zoom actions share one label, so the log does not
                                // show which of them was sent. The same holds for the two zoom-out
                                // actions below.
                                case PTZ_ACTION.PTZ_PAN_TILT_ZOOM_IN:
                                case PTZ_ACTION.PTZ_ZOOM_TELE: strLog = strLog.Insert(strLog.Length, "ZoomIn, "); break;

                                case PTZ_ACTION.PTZ_PAN_TILT_ZOOM_OUT:
                                case PTZ_ACTION.PTZ_ZOOM_WIDE: strLog = strLog.Insert(strLog.Length, "ZoomOut, "); break;
                                case PTZ_ACTION.PTZ_PAN_TILT_ZOOM_3AXIS: strLog = strLog.Insert(strLog.Length, "PTZ 3-Axis, "); break;
                                // Home
                                case PTZ_ACTION.PTZ_HOME_GO: strLog = strLog.Insert(strLog.Length, "Home:Go, "); break;
                                case PTZ_ACTION.PTZ_HOME_SET: strLog = strLog.Insert(strLog.Length, "Home:Set, "); break;
                                // Simple Focus
                                case PTZ_ACTION.PTZ_FOCUS_SIMPLE: strLog = strLog.Insert(strLog.Length, "SimpleFocus, "); break;
                                // Focus
                                case PTZ_ACTION.PTZ_FOCUS_NEAR: strLog = strLog.Insert(strLog.Length, "Focus:Near, "); break;
                                case PTZ_ACTION.PTZ_FOCUS_FAR: strLog = strLog.Insert(strLog.Length, "Focus:Far, "); break;
                                // Iris
                                case PTZ_ACTION.PTZ_IRIS_OPEN: strLog = strLog.Insert(strLog.Length, "Iris:Open, "); break;
                                case PTZ_ACTION.PTZ_IRIS_CLOSE: strLog = strLog.Insert(strLog.Length, "Iris:Close, "); break;
                            }
                        } else if (((PtzCtrl)cmd).m_nCommand == PTZ_COMMAND.PTZ_AREA_ZOOM) {
                            switch (((PtzCtrl)cmd).m_nAction) {
                                // A plain PTZ_AREA_ZOOM_OUT_1X adds nothing, while the AUTO
                                // variant logs "ZoomOut(1X)". Every other area-zoom action is
                                // logged as a generic "AreaZoom".
                                case PTZ_ACTION.PTZ_AREA_ZOOM_OUT_1X: break;
                                case PTZ_ACTION.PTZ_AREA_ZOOM_AUTO_OUT_1X: strLog = strLog.Insert(strLog.Length, "ZoomOut(1X), "); break;
                                default: strLog = strLog.Insert(strLog.Length, "AreaZoom, "); break;
                            }
                        } else if (((PtzCtrl)cmd).m_nCommand == PTZ_COMMAND.PTZ_RESTORE) {
                            // Only a 3-axis restore is logged. It is written as a position; for
                            // example pan 10, tilt 20 and zoom 1 give "P10/T20/Z1, ". Other
                            // restore actions add nothing.
                            if (((PtzCtrl)cmd).m_nAction == PTZ_ACTION.PTZ_RESTORE_3AXIS) {
                                strLog = strLog.Insert(strLog.Length, string.Format("P{0}/T{1}/Z{2}, ",
                                                                                    ((PtzCtrl)cmd).m_fPan, ((PtzCtrl)cmd).m_fTilt, ((PtzCtrl)cmd).m_fZoom));
                            }
                        } else if (((PtzCtrl)cmd).m_nCommand == PTZ_COMMAND.PTZ_MENU) {
                            switch (((PtzCtrl)cmd).m_nAction) {
                                case PTZ_ACTION.PTZ_MENU_ENTER: strLog = strLog.Insert(strLog.Length, "Menu:Enter, "); break;
                                case PTZ_ACTION.PTZ_MENU_CANCEL: strLog = strLog.Insert(strLog.Length, "Menu:Cancel, "); break;
                                case PTZ_ACTION.PTZ_MENU_ON: strLog = strLog.Insert(strLog.Length, "Menu:On, "); break;
                                case PTZ_ACTION.PTZ_MENU_OFF: strLog = strLog.Insert(strLog.Length, "Menu:Off, "); break;
                            }
                        } else if (((PtzCtrl)cmd).m_nCommand == PTZ_COMMAND.PTZ_PRESET) {
                            // An empty item list skips this command and moves on to the next
                            // queued command, not to the next agent. Without this check, indexing
                            // item 0 would throw.
                            if (((PtzCtrl)cmd).m_lstItem.Count == 0) continue;

                            // Only the first item's m_nIndex goes into the label. Any further
                            // items in m_lstItem are ignored.
                            PtzCtrl.ListItem item = ((PtzCtrl)cmd).m_lstItem[0];

                            switch (((PtzCtrl)cmd).m_nAction) {
                                case PTZ_ACTION.PTZ_PRE_MOVE: strLog = strLog.Insert(strLog.Length, string.Format("Preset{0}:Move, ", item.m_nIndex)); break;
                                case PTZ_ACTION.PTZ_PRE_ADD: strLog = strLog.Insert(strLog.Length, string.Format("Preset{0}:Add, ", item.m_nIndex)); break;
                                case PTZ_ACTION.PTZ_PRE_DEL: strLog = strLog.Insert(strLog.Length, string.Format("Preset{0}:Delete, ", item.m_nIndex)); break;
                                case PTZ_ACTION.PTZ_PRE_DEL_ALL: strLog = strLog.Insert(strLog.Length, "Preset:DeleteAll, "); break;
                            }
                        } else if ((((PtzCtrl)cmd).m_nCommand == PTZ_COMMAND.PTZ_SWING) || (((PtzCtrl)cmd).m_nCommand == PTZ_COMMAND.PTZ_GROUP) ||
                                   (((PtzCtrl)cmd).m_nCommand == PTZ_COMMAND.PTZ_TRACE) || (((PtzCtrl)cmd).m_nCommand == PTZ_COMMAND.PTZ_AUTOPAN) ||
                                   (((PtzCtrl)cmd).m_nCommand == PTZ_COMMAND.PTZ_TOUR) || (((PtzCtrl)cmd).m_nCommand == PTZ_COMMAND.PTZ_AUTO_SCAN)) {
                            // Same guard as for presets: pattern commands with no items are
                            // skipped before item 0 is read.
                            if (((PtzCtrl)cmd).m_lstItem.Count == 0) continue;

                            PtzCtrl.ListItem item = ((PtzCtrl)cmd).m_lstItem[0];

                            // Only run and stop actions produce text. Any other action on these
                            // pattern commands adds nothing.
                            if (((PtzCtrl)cmd).m_nAction == PTZ_ACTION.PTZ_PATTERN_RUN) {
                                switch (((PtzCtrl)cmd).m_nCommand) {
                                    case PTZ_COMMAND.PTZ_SWING:
                                    case PTZ_COMMAND.PTZ_AUTOPAN: strLog = strLog.Insert(strLog.Length, string.Format("Swing{0}:On, ", item.m_nIndex)); break;
                                    case PTZ_COMMAND.PTZ_GROUP: strLog = strLog.Insert(strLog.Length, string.Format("Group{0}:On, ", item.m_nIndex)); break;
                                    case PTZ_COMMAND.PTZ_TRACE: strLog = strLog.Insert(strLog.Length, string.Format("Trace{0}:On, ", item.m_nIndex)); break;
                                    case PTZ_COMMAND.PTZ_TOUR: strLog = strLog.Insert(strLog.Length, string.Format("Tour{0}:On, ", item.m_nIndex)); break;
                                    // PTZ_AUTO_SCAN is logged as tour number 2 whatever the item
                                    // index is, and PTZ_AUTOPAN shares the "Swing" label with
                                    // PTZ_SWING.
                                    case PTZ_COMMAND.PTZ_AUTO_SCAN: strLog = strLog.Insert(strLog.Length, string.Format("Tour{0}:On, ", 2)); break;
                                }
                            } else if (((PtzCtrl)cmd).m_nAction == PTZ_ACTION.PTZ_PATTERN_STOP) {
                                switch (((PtzCtrl)cmd).m_nCommand) {
                                    case PTZ_COMMAND.PTZ_SWING:
                                    case PTZ_COMMAND.PTZ_AUTOPAN: strLog = strLog.Insert(strLog.Length, string.Format("Swing{0}:Off, ", item.m_nIndex)); break;
                                    case PTZ_COMMAND.PTZ_GROUP: strLog = strLog.Insert(strLog.Length, string.Format("Group{0}:Off, ", item.m_nIndex)); break;
                                    case PTZ_COMMAND.PTZ_TRACE: strLog = strLog.Insert(strLog.Length, string.Format("Trace{0}:Off, ", item.m_nIndex)); break;
                                    case PTZ_COMMAND.PTZ_TOUR: strLog = strLog.Insert(strLog.Length, string.Format("Tour{0}:Off, ", item.m_nIndex)); break;
                                    case PTZ_COMMAND.PTZ_AUTO_SCAN: strLog = strLog.Insert(strLog.Length, string.Format("Tour{0}:Off, ", 2)); break;
                                }
                            }
                        }
                    } else if (cmd.GetType() == typeof(ImageCamera)) {
                        // The three parameter checks are tried in this order and only the first
                        // match is logged. A command that matches both backlight and day/night
                        // therefore shows only "WDR".
                        if (((ImageCamera)cmd).m_ImageCameraBacklight.m_nParameter == IMAGE_CAMERA_BACKLIGHT_PARAM.BACKLIGHT_PARAM_ALL) {
                            strLog = strLog.Insert(strLog.Length, string.Format("WDR(Mode:{0}), ", ((ImageCamera)cmd).m_ImageCameraBacklight.m_nCompensationMode));

                        } else if (((ImageCamera)cmd).m_ImageCameraDayNight.m_nParameter == IMAGE_CAMERA_DAYNIGHT_PARAM.DAY_NIGHT_PARAM_ALL) {
                            strLog = strLog.Insert(strLog.Length, string.Format("DayNight(Mode:{0}), ", ((ImageCamera)cmd).m_ImageCameraDayNight.m_nDayNightMode));

                        } else if (((ImageCamera)cmd).m_ImageCameraExposure.m_nParameter == IMAGE_CAMERA_EXPOSURE_PARAM.EXPOSURE_PARAM_VIDEO_IRIS_POS) {
                            strLog = strLog.Insert(strLog.Length, string.Format("P-Iris(Value:{0}), ", ((ImageCamera)cmd).m_ImageCameraExposure.m_nPIRISPosition));
                        }
                    } else if (cmd.GetType() == typeof(ImageFocusControl)) {
                        if (((ImageFocusControl)cmd).m_nParameter == IMAGE_FOCUS_PARAM.CONTROL_PARAM_ZOOM) {
                            // The sign of m_nZoom picks the label: a negative value is "ZoomIn",
                            // and zero or a positive value is "ZoomOut".
                            if (((ImageFocusControl)cmd).m_nZoom < 0) {
                                strLog = strLog.Insert(strLog.Length, "ZoomIn, ");
                            } else {
                                strLog = strLog.Insert(strLog.Length, "ZoomOut, ");
                            }
                        } else if (((ImageFocusControl)cmd).m_nParameter == IMAGE_FOCUS_PARAM.CONTROL_PARAM_FOCUS) {
                            // Same sign rule for focus: a negative m_nFocus is "Focus:Near", and
                            // zero or a positive value is "Focus:Far".
                            if (((ImageFocusControl)cmd).m_nFocus < 0) {
                                strLog = strLog.Insert(strLog.Length, "Focus:Near, ");
                            } else {
                                strLog = strLog.Insert(strLog.Length, "Focus:Far, ");
                            }
                        }
                    }
                }

                // An agent whose drained commands produced no text sends no log at all.
                if (strLog.Length > 0) {
                    // send request to device log
                    Log devLog = new Log();

                    devLog.m_nType = LOG_TYPE.LOG_TYPE_PTZCTRL_OPERATION;
                    // Every label ends in ", ", so a non-empty strLog is at least two characters
                    // long. Dropping the last two removes the trailing separator, so "Up, ZoomIn,
                    // " becomes "Up, ZoomIn".
                    devLog.m_strLogMsg = strLog.Remove(strLog.Length - 2);
                    // Uuid and ParentUuid are taken from the agent, so the log entry is tied to
                    // the unit whose history produced it.
                    devLog.Uuid = agent.m_Uuid;
                    devLog.ParentUuid = agent.m_ParentUuid;

                    RequestObj reqObj = new RequestObj(REQ_TYPE.REQ_SEND_UNIT_LOG);
                    reqObj.m_lstData.Add(devLog);
                    // The log is sent as a REQ_SEND_UNIT_LOG request through RequestEx with
                    // MAN_UI_RDEV_CONTROL as the target manager. One request is sent per agent
                    // that had loggable commands.
                    RequestEx(ref reqObj, MAN_TYPE.MAN_UI_RDEV_CONTROL);
                }
            }
        }

        /// <summary>
        /// Timer callback for the periodic status check. The timer fires once per arming, and this
        /// method re-arms it for 10000 ms when it is done. The interval therefore runs from the end
        /// of one check to the start of the next.
        /// </summary>
        private void OnTimer_CheckStatus(Object state) {
            try {
                // Stops the timer while the check runs, so no second callback can start while this
                // one is still working. If m_CheckTimer is null, this line throws, and the catch
                // block then does not re-arm because of its null test.
                m_CheckTimer.Change(Timeout.Infinite, 0);
                GC.Collect();

                // When m_bCheckStatus is false, nothing is checked and the re-arm below is skipped
                // as well, so the timer stays stopped until something else starts it.
                if (m_bCheckStatus) {
                    // The media status check is governed by the INI_VALUE.CHECK_MEDIA_STATUS
                    // setting, while PtzHistoryLog runs on every enabled tick.
                    if (INI_VALUE.CHECK_MEDIA_STATUS) {
                        m_MedProvider.CheckMediaStatus();
                    }

                    PtzHistoryLog();
                }

                if (m_bCheckStatus && m_CheckTimer != null) {
                    // Re-arms only while checking is still enabled and the timer still exists, so
                    // clearing m_bCheckStatus stops the cycle after the current run. If an
                    // exception is thrown above, the catch block re-arms it under the same condition.
                    m_CheckTimer.Change(10000, 0);
                }
            } catch (Exception e) {
                // Any failure in the check is reported as an error under SUB_SYSTEM_MAN.INIT, with
                // the exception message appended.
                LogManager.OutputDebugString((int)SUB_SYSTEM_MAN.INIT, this, "[EXCEPTION] SystemMan.OnTimer_CheckStatus() : " + e.Message, SUB_LOG_TYPE.TYPE_ERROR);

                if (m_bCheckStatus && m_CheckTimer != null) {
                    m_CheckTimer.Change(10000, 0);
                }
            }
        }

        /// <summary>
        /// Writes one debug trace line for an outgoing request, at TYPE_DETAIL1 level. The format
        /// depends on the command. Most cases cast m_lstData[0] to a command-specific type, so a
        /// request with an empty data list or an item of another type throws here.
        /// </summary>
        private void DisplayRequestLog(RequestObj ReqObj) {
            switch (ReqObj.m_nCommand) {
                case REQ_TYPE.REQ_GET_UNIT:
                case REQ_TYPE.REQ_INSERT_UNIT:
                    {
                        // REQ_GET_UNIT and REQ_INSERT_UNIT expect a Recorder as the first data
                        // item, and only its Uuid is traced.
                        CommonLib.Channels.Recorder unit = (CommonLib.Channels.Recorder)ReqObj.m_lstData[0];
                        LogManager.OutputDebugString((int)SUB_SYSTEM_MAN.INIT, this, string.Format("[REQ] [CMD({0}/{1}),SEQ({2}),ReqMan({3})] : UUID({4})",
                                                                                                ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.PeekLastManType(), unit.Uuid),
                                                                                                SUB_LOG_TYPE.TYPE_DETAIL1);
                    }
                    break;
                case REQ_TYPE.REQ_ENTER_REALTIME:
                case REQ_TYPE.REQ_START_PLAYBACK:
                case REQ_TYPE.REQ_START_STREAMING:
                case REQ_TYPE.REQ_STOP_STREAMING:
                    // Requests whose last manager is MAN_UI_LIVE are traced only when m_nParam is
                    // 1. Any other value leaves the switch before the data item is read.
                    if ((ReqObj.PeekLastManType() == CommonLib.MAN_TYPE.MAN_UI_LIVE) && (ReqObj.m_nParam != 1)) break;
                    MediaReq mediaReq = (MediaReq)ReqObj.m_lstData[0];

                    // MP4 progressive requests get one line with no start time. Every other stream
                    // type gets one line per entry in m_lstTime, each showing that entry's start
                    // time.
                    if (mediaReq.m_nStreamType == STREAM_TYPE.STREAM_MP4_PROGRESSIVE) {
                        LogManager.OutputDebugString((int)SUB_MEDIA_MAN.LIVE_VIDEO, this, string.Format("[REQ] [CMD({0}/{1}),SEQ({2}),ReqMan({3}),SID({4})]",
                                                                                                            ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.PeekLastManType(), ReqObj.m_nScreenID) +
                                                                                                            string.Format(" : MID({0}),UUID({1}),Profile({2}),TYPE({3})",
                                                                                                            mediaReq.m_nMediaID, mediaReq.Uuid, mediaReq.m_nProfile, mediaReq.m_nStreamType), SUB_LOG_TYPE.TYPE_DETAIL1);
                    } else {
                        // An empty m_lstTime writes nothing at all for a non-MP4-progressive
                        // request.
                        for (int i = 0; i < mediaReq.m_lstTime.Count; i++) {
                            LogManager.OutputDebugString((int)SUB_MEDIA_MAN.LIVE_VIDEO, this, string.Format("[REQ] [CMD({0}/{1}),SEQ({2}),ReqMan({3}),SID({4})]",
                                                                                                            ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.PeekLastManType(), ReqObj.m_nScreenID) +
                                                                                                            string.Format(" : MID({0}),UUID({1}),Profile({2}),TYPE({3}),START({4})",
                                                                                                            mediaReq.m_nMediaID, mediaReq.Uuid, mediaReq.m_nProfile, mediaReq.m_nStreamType,
                                                                                                            mediaReq.m_lstTime[i].m_tStart), SUB_LOG_TYPE.TYPE_DETAIL1);
                        }
                    }
                    break;
                case REQ_TYPE.REQ_CONTROL_MEDIA:
                    {
                        // Media control requests expect a MediaCtrl. Only CONTROL_PLAY leaves out
                        // the start time. Every other control value also prints m_tStart.
                        MediaCtrl ctrl = (MediaCtrl)ReqObj.m_lstData[0];

                        if (ctrl.m_nControl == MEDIA_CONTROL.CONTROL_PLAY) {
                            LogManager.OutputDebugString((int)SUB_MEDIA_MAN.PLAYBACK_VIDEO, this, string.Format("[REQ] [CMD({0}/{1}),SEQ({2}),ReqMan({3})]",
                                                                                                                ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.PeekLastManType()) +
                                                                                                                string.Format(" : MID({0}),UUID({1}),CTRL({2}),SPD({3})",
                                                                                                                ctrl.m_nMediaID, ctrl.Uuid, ctrl.m_nControl, ctrl.m_nSpeed), SUB_LOG_TYPE.TYPE_DETAIL1);
                        } else {
                            LogManager.OutputDebugString((int)SUB_MEDIA_MAN.PLAYBACK_VIDEO, this, string.Format("[REQ] [CMD({0}/{1}),SEQ({2}),ReqMan({3})]",
                                                                                                                ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.PeekLastManType()) +
                                                                                                                string.Format(" : MID({0}),UUID({1}),CTRL({2}),SPD({3}),START({4})",
                                                                                                                ctrl.m_nMediaID, ctrl.Uuid, ctrl.m_nControl, ctrl.m_nSpeed, ctrl.m_tStart), SUB_LOG_TYPE.TYPE_DETAIL1);
                        }
                    }
                    break;
                case REQ_TYPE.REQ_CONTROL_TALK:
                    {
                        MediaTalkCtrl ctrl = (MediaTalkCtrl)ReqObj.m_lstData[0];
                        LogManager.OutputDebugString((int)SUB_MEDIA_MAN.LIVE_VIDEO, this, string.Format("[REQ] [CMD({0}/{1}),SEQ({2}),ReqMan({3})]",
                                                                                                        ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.PeekLastManType()) +
                                                                                                        string.Format(" : UUID({0}),CTRL({1})",
                                                                                                        ctrl.Uuid, ctrl.m_nControl), SUB_LOG_TYPE.TYPE_DETAIL1);

                    }
                    break;
                // Audio control requests are not traced at all.
                case REQ_TYPE.REQ_CONTROL_AUDIO:
                    break;
                case REQ_TYPE.REQ_SEARCH_RECORD:
                case REQ_TYPE.REQ_SEARCH_EVENT_RECORD:
                    {
                        // Both search commands expect a SearchTime, and only its Uuid is traced
                        // together with the screen ID.
                        SearchTime ctrl = (SearchTime)ReqObj.m_lstData[0];
                        LogManager.OutputDebugString((int)SUB_MEDIA_MAN.LIVE_VIDEO, this,
                            string.Format("[REQ] [CMD({0}/{1}),SEQ({2}),ReqMan({3}),SID({4})]",
                            ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.PeekLastManType(), ReqObj.m_nScreenID) +
                            string.Format(" : UUID({0})",
                            ctrl.Uuid),
                            SUB_LOG_TYPE.TYPE_DETAIL1);

                    }
                    break;
                case REQ_TYPE.REQ_CONTROL_PTZ:
                    {
                        PtzCtrl ctrl = (PtzCtrl)ReqObj.m_lstData[0];
                        LogManager.OutputDebugString((int)SUB_MEDIA_MAN.LIVE_VIDEO, this,
                            string.Format("[REQ] [CMD({0}/{1}),SEQ({2}),ReqMan({3}),SID({4})]",
                            ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.PeekLastManType(), ReqObj.m_nScreenID) +
                            string.Format(" : UUID({0}),PTZ_COMMAND({1}),ACTION({2})",
                            ctrl.Uuid, ctrl.m_nCommand, ctrl.m_nAction),
                            SUB_LOG_TYPE.TYPE_DETAIL1);

                    }
                    break;
                // Any command without its own case is traced with the header fields only, so no
                // data item is read.
                default:
                    LogManager.OutputDebugString((int)SUB_MEDIA_MAN.LIVE_VIDEO, this, string.Format("[REQ] [CMD({0}/{1}),SEQ({2}),ReqMan({3})]",
                                                                                                        ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.PeekLastManType()), SUB_LOG_TYPE.TYPE_DETAIL1);
                    break;
            }
        }

        /// <summary>
        /// Writes one debug trace line for a response, including its result code. The manager
        /// printed is the nReqMan passed in, not one read from the object, except in the search
        /// case below. As with requests, m_lstData[0] must hold the type that each case casts to.
        /// </summary>
        private void DisplayResponseLog(RequestObj ResObj, MAN_TYPE nReqMan) {
            MAN_TYPE nDestMan = nReqMan;
            var nSeqID = ResObj.m_nSeqID;

            switch (ResObj.m_nCommand) {
                case REQ_TYPE.REQ_GET_UNIT:
                case REQ_TYPE.REQ_INSERT_UNIT:
                    {
                        // The response case casts to BaseUnit, while the request tracer casts the
                        // same commands to Recorder.
                        var unit = (BaseUnit)ResObj.m_lstData[0];
                        LogManager.OutputDebugString((int)SUB_SYSTEM_MAN.INIT, this, string.Format("[RES] [CMD({0}/{1}),SEQ({2}),ReqMan({3})] : UUID({4}),RES({5})",
                                                                                                    ResObj.m_nCommand, ResObj.m_nSubCommand, nSeqID, nDestMan, unit.Uuid, ResObj.m_nResCode), SUB_LOG_TYPE.TYPE_DETAIL1);
                    }
                    break;
                case REQ_TYPE.REQ_ENTER_REALTIME:
                case REQ_TYPE.REQ_START_PLAYBACK:
                    {
                        // Only REQ_ENTER_REALTIME and REQ_START_PLAYBACK responses show media IDs,
                        // printed as "MID(media/agent)". Streaming start and stop responses fall
                        // to the default line.
                        var mediaReq = (MediaReq)ResObj.m_lstData[0];
                        LogManager.OutputDebugString((int)SUB_MEDIA_MAN.LIVE_VIDEO, this, string.Format("[RES] [CMD({0}/{1}),SEQ({2}),ReqMan({3}),SID({4})]",
                                                                                                            ResObj.m_nCommand, ResObj.m_nSubCommand,
                                                                                                            nSeqID, nDestMan, ResObj.m_nScreenID) +
                                                                                                            string.Format(" : UUID({0}),MID({1}/{2}),RES({3})",
                                                                                                            mediaReq.Uuid, mediaReq.m_nMediaID, mediaReq.m_nAgentMID, ResObj.m_nResCode), SUB_LOG_TYPE.TYPE_DETAIL1);
                    }
                    break;
                case REQ_TYPE.REQ_CONTROL_MEDIA:
                    {
                        var ctrl = (MediaCtrl)ResObj.m_lstData[0];
                        LogManager.OutputDebugString((int)SUB_MEDIA_MAN.PLAYBACK_VIDEO, this, string.Format("[RES] [CMD({0}/{1}),SEQ({2}),ReqMan({3})] : UUID({4}),RES({5})",
                                                                                                            ResObj.m_nCommand, ResObj.m_nSubCommand,
                                                                                                            nSeqID, nDestMan, ctrl.Uuid, ResObj.m_nResCode), SUB_LOG_TYPE.TYPE_DETAIL1);
                    }
                    break;
                // The search case prints PeekLastManType() rather than nReqMan, and shows how many
                // records m_lstRecData holds instead of a result code.
                case REQ_TYPE.REQ_SEARCH_RECORD:
                case REQ_TYPE.REQ_SEARCH_EVENT_RECORD:
                    {
                        var search = (SearchTime)ResObj.m_lstData[0];
                        LogManager.OutputDebugString((int)SUB_MEDIA_MAN.LIVE_VIDEO, this, string.Format("[RES] [CMD({0}/{1}),SEQ({2}),ReqMan({3}),SID({4})]",
                                                                                                            ResObj.m_nCommand, ResObj.m_nSubCommand,
                                                                                                            nSeqID, ResObj.PeekLastManType(), ResObj.m_nScreenID) +
                                                                                                            string.Format(" : UUID({0}),RECORD({1})",
                                                                                                            search.Uuid, search.m_lstRecData.Count), SUB_LOG_TYPE.TYPE_DETAIL1);
                    }
                    break;
                default:
                    LogManager.OutputDebugString((int)SUB_MEDIA_MAN.LIVE_VIDEO, this, string.Format("[RES] [CMD({0}/{1}),SEQ({2}),ReqMan({3})] : RES({4})",
                                                                                                        ResObj.m_nCommand, ResObj.m_nSubCommand, nSeqID, nDestMan, ResObj.m_nResCode), SUB_LOG_TYPE.TYPE_DETAIL1);
                    break;
            }
        }

        /// <summary>
        /// Sends a request to every manager from GetInputList, and an event derived from it to
        /// every manager from GetInputSinkList. Managers whose DestManType equals either owner
        /// value are skipped, so owners never receive their own notification. Passing the same
        /// value twice excludes just that one manager.
        /// </summary>
        private int NotifyRequestWithoutOwner(RequestObj ReqObj, MAN_TYPE nOwnerMan, MAN_TYPE nOwnerMan2) {
            var outputMans = GetInputList();
            var eventMans = GetInputSinkList();

            // Rewrites the sub-command on the caller's ReqObj itself, before anything is sent, so
            // the caller also sees the changed value afterwards. For example, SUB_MODIFY_MEDIA
            // becomes SUB_DELETE_MEDIA and is then mapped to the SUB_DELETE_MEDIA event below.
            // SUB_ADD_BOOKMARK becomes SUB_START_STREAMING_PRIMARY.
            ReqObj.m_nSubCommand = (ReqObj.m_nSubCommand == SUB_REQ_TYPE.SUB_MODIFY_MEDIA) ? SUB_REQ_TYPE.SUB_DELETE_MEDIA :
                                   (ReqObj.m_nSubCommand == SUB_REQ_TYPE.SUB_ADD_BOOKMARK) ? SUB_REQ_TYPE.SUB_START_STREAMING_PRIMARY :
                                   (ReqObj.m_nSubCommand == SUB_REQ_TYPE.SUB_UPDATE_MEDIA) ? SUB_REQ_TYPE.SUB_START_STREAMING_SECONDARY :
                                   ReqObj.m_nSubCommand;

            foreach (var man in outputMans) {
                if ((man.DestManType != nOwnerMan) && (man.DestManType != nOwnerMan2)) {
                    // Each recipient gets a new RequestObj carrying the command, rewritten
                    // sub-command and parameter. No other fields of the original request are
                    // carried over.
                    var ReqObjTemp = new RequestObj(ReqObj.m_nCommand, ReqObj.m_nSubCommand);
                    ReqObjTemp.m_nParam = ReqObj.m_nParam;
                    // A fresh sequence ID is taken per recipient, so each one can be told apart by
                    // its own ID rather than the original one.
                    ReqObjTemp.m_nSeqID = this.GetNextSeqID();
                    // The data list field is assigned straight from the original request rather
                    // than built anew for each recipient.
                    ReqObjTemp.m_lstData = ReqObj.m_lstData;

                    man.Request(ref ReqObjTemp);
                }
            }

            foreach (var man in eventMans) {
                // Event sinks skip MAN_SCHEDULE_RECORD as well as the two owners. Such a manager
                // can still receive the request copy above if it is also on the input list.
                if ((man.DestManType != nOwnerMan) && (man.DestManType != nOwnerMan2) && (man.DestManType != CommonLib.MAN_TYPE.MAN_SCHEDULE_RECORD)) {
                    var ev = new EventObj();
                    // Commands with no mapping here still send an event, with EVT_COMMAND_NONE as
                    // its command. The sub-command mapping below likewise falls back to
                    // SUB_COMMAND_NONE.
                    ev.m_nCommand = (ReqObj.m_nCommand == REQ_TYPE.REQ_NOTIFY_REQ_LOGIN) ? EVENT_TYPE.EVT_NOTIFY_LOGIN :
                                    (ReqObj.m_nCommand == REQ_TYPE.REQ_NOTIFY_REQ_LOGOUT) ? EVENT_TYPE.EVT_NOTIFY_LOGOUT :
                                    (ReqObj.m_nCommand == REQ_TYPE.REQ_CHANGE_DEVICE_NAME) ? EVENT_TYPE.EVT_CHANGED_DEVICE_NAME :
                                    (ReqObj.m_nCommand == REQ_TYPE.REQ_NOTIFY_CHANGED_TIME) ? EVENT_TYPE.EVT_CHANGED_TIME :
                                    (ReqObj.m_nCommand == REQ_TYPE.REQ_NOTIFY_CHANGED_PASSWORD) ? EVENT_TYPE.EVT_CHANGED_PASSWORD :
                                    (ReqObj.m_nCommand == REQ_TYPE.REQ_INSERT_UNIT) ? EVENT_TYPE.EVT_INSERT_UNIT :
                                    EVENT_TYPE.EVT_COMMAND_NONE;

                    ev.m_nSubCommand = (ReqObj.m_nSubCommand == SUB_REQ_TYPE.SUB_MODIFY_RECORD) ? SUB_EVENT_TYPE.SUB_MODIFY_RECORD :
                                       (ReqObj.m_nSubCommand == SUB_REQ_TYPE.SUB_UPDATE_RECORD) ? SUB_EVENT_TYPE.SUB_UPDATE_RECORD :
                                       (ReqObj.m_nSubCommand == SUB_REQ_TYPE.SUB_DELETE_RECORD) ? SUB_EVENT_TYPE.SUB_DELETE_RECORD :
                                       (ReqObj.m_nSubCommand == SUB_REQ_TYPE.SUB_INSERT_MEDIA) ? SUB_EVENT_TYPE.SUB_INSERT_MEDIA :
                                       (ReqObj.m_nSubCommand == SUB_REQ_TYPE.SUB_DELETE_MEDIA) ? SUB_EVENT_TYPE.SUB_DELETE_MEDIA :
                                       (ReqObj.m_nSubCommand == SUB_REQ_TYPE.SUB_START_STREAMING_PRIMARY) ? SUB_EVENT_TYPE.SUB_START_STREAMING_PRIMARY :
                                       (ReqObj.m_nSubCommand == SUB_REQ_TYPE.SUB_START_STREAMING_SECONDARY) ? SUB_EVENT_TYPE.SUB_START_STREAMING_SECONDARY :
                                       (ReqObj.m_nSubCommand == SUB_REQ_TYPE.SUB_START_STREAMING_SECONDARY2) ? SUB_EVENT_TYPE.SUB_START_STREAMING_SECONDARY2 :
                                       (ReqObj.m_nSubCommand == SUB_REQ_TYPE.SUB_START_STREAMING_SECONDARY3) ? SUB_EVENT_TYPE.SUB_START_STREAMING_SECONDARY3 :
                                       (ReqObj.m_nSubCommand == SUB_REQ_TYPE.SUB_START_STREAMING_SECONDARY4) ? SUB_EVENT_TYPE.SUB_START_STREAMING_SECONDARY4 :
                                       (ReqObj.m_nSubCommand == SUB_REQ_TYPE.SUB_CONTROL_TALK) ? SUB_EVENT_TYPE.SUB_CONTROL_TALK_TALK :
                                       (ReqObj.m_nSubCommand == SUB_REQ_TYPE.SUB_ADD_BOOKMARK) ? SUB_EVENT_TYPE.SUB_BOOKMARK_ADD :
                                       SUB_EVENT_TYPE.SUB_COMMAND_NONE;

                    // Only these four commands copy the first data item's Uuid into the event. For
                    // them m_lstData must have at least one item, or this line throws partway
                    // through the loop.
                    if ((ReqObj.m_nCommand == REQ_TYPE.REQ_NOTIFY_CHANGED_TIME) ||
                        (ReqObj.m_nCommand == REQ_TYPE.REQ_NOTIFY_CHANGED_PASSWORD) ||
                        (ReqObj.m_nCommand == REQ_TYPE.REQ_CHANGE_DEVICE_NAME) ||
                        (ReqObj.m_nCommand == REQ_TYPE.REQ_INSERT_UNIT)) {
                        ev.m_Uuid = ReqObj.m_lstData[0].Uuid;
                    }

                    ev.m_nParam = ReqObj.m_nParam;
                    ev.m_lstData = ReqObj.m_lstData;

                    man.OnEvent(ev);
                }
            }

            // Always returns 0. A failing recipient shows up as an exception, not as a return
            // code.
            return 0;
        }

        /// <summary>
        /// Forwards an event to every manager from GetInputSinkList except the two owners. Each
        /// recipient gets a new EventObj with the same command, sub-command, Uuid, parameter and
        /// data list field. Unlike NotifyRequestWithoutOwner, MAN_SCHEDULE_RECORD is not skipped
        /// here. Always returns 0.
        /// </summary>
        private int NotifyEventWithoutOwner(EventObj EvtObj, MAN_TYPE nOwnerMan, MAN_TYPE nOwnerMan2) {
            var man = GetInputSinkList();
            foreach (var m in man) {
                if ((m.DestManType != nOwnerMan) && (m.DestManType != nOwnerMan2)) {
                    var evt = new EventObj(EvtObj.m_nCommand, EvtObj.m_nSubCommand);
                    evt.m_Uuid = EvtObj.m_Uuid;
                    evt.m_nParam = EvtObj.m_nParam;
                    evt.m_lstData = EvtObj.m_lstData;

                    m.OnEvent(evt);
                }
            }

            return 0;
        }

        /// <summary>
        /// Media IDs come from m_MedProvider, so the IDs handed out here follow that provider's own
        /// numbering.
        /// </summary>
        private uint GetNextMediaID() {
            return m_MedProvider.GetNextMediaID();
        }
    }
}
