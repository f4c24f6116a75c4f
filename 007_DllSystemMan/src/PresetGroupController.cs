/*
 * Cycles PTZ cameras through preset positions on a timer. PresetGroupCtrlCenter keeps one
 * PresetGroupController per camera Uuid and forwards Add, Start and Stop to the matching
 * controller, holding a lock on its dictionary throughout. Each controller owns a
 * System.Threading.Timer whose callback sends the next preset from its list as a PTZ control
 * request through IBaseMan.RequestEx. A camera must be added before Start or Stop is called for
 * it, since an unknown Uuid only logs an error.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using CommonLib.Control;
using CommonLib.IManager;
using LogLib;

namespace DllSystemMan
{
    class PresetGroupCtrlCenter : IDisposable
    {
        /// <summary>
        /// Keyed by the camera Uuid taken from PresetGroupCtrl; it is also the lock object for
        /// every access.
        /// </summary>
        private Dictionary<Guid, PresetGroupController> m_dicPresetGroupCtrl = new Dictionary<Guid, PresetGroupController>();
        private IBaseMan m_ISysMan;

        public PresetGroupCtrlCenter(IBaseMan ISysMan)
        {
            m_ISysMan = ISysMan;
        }

        ~PresetGroupCtrlCenter()
        {
            Dispose();
        }

        /// <summary>
        /// Disposes every controller, which stops and releases its timer, then empties the map; the
        /// finalizer calls this too.
        /// </summary>
        public void Dispose()
        {
            lock (m_dicPresetGroupCtrl)
            {
                if (m_dicPresetGroupCtrl != null && m_dicPresetGroupCtrl.Count > 0)
                {
                    foreach (KeyValuePair<Guid, PresetGroupController> pair in m_dicPresetGroupCtrl)
                    {
                        pair.Value.Dispose();
                    }

                    m_dicPresetGroupCtrl.Clear();
                }
            }
        }

        /// <summary>
        /// A second Add for the same camera updates the existing controller in place, keeping its
        /// timer and its position in the preset list; a running timer keeps its old period until
        /// Start is called again.
        /// </summary>
        public void Add(PresetGroupCtrl presetGroupCtrl, uint nSubViewIndex)
        {
            PresetGroupController presetGroup;

            lock (m_dicPresetGroupCtrl)
            {
                if (!m_dicPresetGroupCtrl.ContainsKey(presetGroupCtrl.m_CamUuid))
                {
                    presetGroup = new PresetGroupController(m_ISysMan, presetGroupCtrl, nSubViewIndex);
                    m_dicPresetGroupCtrl.Add(presetGroupCtrl.m_CamUuid, presetGroup);
                }
                else
                {
                    if (m_dicPresetGroupCtrl.TryGetValue(presetGroupCtrl.m_CamUuid, out presetGroup))
                    {
                        presetGroup.m_presetGroupCtrl = presetGroupCtrl;
                        presetGroup.m_nSubViewIdx = nSubViewIndex;
                    }
                }
            }
        }

        /// <summary>
        /// Drops the entry from the map without calling Stop or Dispose on the controller.
        /// </summary>
        public void Remove(Guid camUuid)
        {
            lock (m_dicPresetGroupCtrl)
            {
                m_dicPresetGroupCtrl.Remove(camUuid);
            }
        }

        public void Start(Guid camUuid)
        {
            PresetGroupController presetGroup;

            lock (m_dicPresetGroupCtrl)
            {
                if (m_dicPresetGroupCtrl.TryGetValue(camUuid, out presetGroup))
                {
                    presetGroup.Start();
                }
                else
                {
                    LogManager.OutputDebugString(String.Format("[ERROR] PresetGroupControlMan::Start() : Invalid camera Uuid({0})", camUuid));
                }
            }
        }

        public void Stop(Guid camUuid)
        {
            PresetGroupController presetGroup;

            lock (m_dicPresetGroupCtrl)
            {
                if(m_dicPresetGroupCtrl.TryGetValue(camUuid, out presetGroup))
                {
                    presetGroup.Stop();
                }
                else
                {
                    LogManager.OutputDebugString(String.Format("[ERROR] PresetGroupControlMan::Stop() : Invalid camera Uuid({0})", camUuid));
                }
            }
        }
    }

    class PresetGroupController : IDisposable
    {
        public PresetGroupCtrl m_presetGroupCtrl;
        public uint m_nSubViewIdx;
        public Timer m_CtrlTimer;
        /// <summary>
        /// Position in m_lstPresetIdx of the preset that the next timer tick sends.
        /// </summary>
        public Int32 m_nNowPresetIdx;

        private IBaseMan m_ISysMan;

        public PresetGroupController(IBaseMan ISysMan, PresetGroupCtrl presetGroupCtrl , uint nSubViewIdx)
        {
            m_ISysMan = ISysMan;
            m_presetGroupCtrl = presetGroupCtrl;
            m_nSubViewIdx = nSubViewIdx;
            // Created with no due time, so the timer stays idle until Start calls Change.
            m_CtrlTimer = new Timer(new TimerCallback(PresetGroupControlTimer));
        }

        ~PresetGroupController()
        {
            Dispose();
        }

        public void Dispose()
        {
            Stop();

            if (m_CtrlTimer != null)
            {
                m_CtrlTimer.Dispose();
                m_CtrlTimer = null;
            }
        }

        public void Start()
        {
            // Fires the first tick at once, then every m_nPresetDuration seconds: a duration of 5
            // gives a period of 5000 ms.
            m_CtrlTimer.Change(0, m_presetGroupCtrl.m_nPresetDuration * 1000);
        }

        public void Stop()
        {
            // The null check lets Stop run after Dispose has released the timer, as when the
            // finalizer calls Dispose again.
            if (m_CtrlTimer != null)
            {
                // -1 is Timeout.Infinite, which suspends the timer without releasing it, so Start
                // can resume it.
                m_CtrlTimer.Change(-1, -1);
            }
        }

        private void PresetGroupControlTimer(object obj)
        {
            CommonLib.RequestObj req = new CommonLib.RequestObj(CommonLib.REQ_TYPE.REQ_PTZ_CONTROL);
            CommonLib.Control.PtzCtrl ptz = new PtzCtrl();
            ptz.Uuid = m_presetGroupCtrl.m_CamUuid;
            CommonLib.Control.PtzCtrl.ListItem item = new PtzCtrl.ListItem();
            // Wraps back to the first preset if the list has become shorter, for example after Add
            // replaced the PresetGroupCtrl.
            if (m_nNowPresetIdx >= m_presetGroupCtrl.m_lstPresetIdx.Count)
            {
                m_nNowPresetIdx = 0;
            }
            item.m_nIndex = (uint)m_presetGroupCtrl.m_lstPresetIdx[m_nNowPresetIdx];
            item.m_nSubViewIndex = m_nSubViewIdx;
            ptz.m_nSubViewIndex = m_nSubViewIdx;

            //Preset Index가 0 인 경우 해제
            if (item.m_nIndex > 0)
            {
                // A preset index above 0 moves the camera to that preset; 0 sends INIT_PRESET
                // instead.
                ptz.m_nCommand = CommonLib.PTZ_COMMAND.MOVE;
                ptz.m_nAction = CommonLib.PTZ_ACTION.MOVE_PRESET;
            }
            else
            {
                ptz.m_nCommand = CommonLib.PTZ_COMMAND.INIT;
                ptz.m_nAction = CommonLib.PTZ_ACTION.INIT_PRESET;
            }
            
            ptz.m_lstItem.Add(item);
            // Advances round-robin: with presets [3, 0, 5] and index 2, this tick sends 5 and the
            // next index is 3 % 3 = 0; the list must not be empty.
            m_nNowPresetIdx = (m_nNowPresetIdx + 1) % m_presetGroupCtrl.m_lstPresetIdx.Count;
            req.m_lstData.Add(ptz);
            // The request carries one PtzCtrl holding one item and is routed to the PTZ_CTRL
            // manager.
            m_ISysMan.RequestEx(ref req, CommonLib.MAN_TYPE.PTZ_CTRL);
        }
    }
}
