/*
 * Shows a topmost popup listing a camera's PTZ presets and turns the user's actions on that list
 * into preset records for the caller. The caller passes GET_PTZ_PRESET responses to OnResponse,
 * which rebuilds the list. When bHomePosition is set, a home row with UID 0 may be placed first,
 * with pan, tilt and zoom chosen from the camera sub-type flags and install type. The add, delete,
 * modify and select methods act on the list's pressed or new row, and the first three return a
 * ListItem or null for the caller to act on. Closing from the title bar raises CloseForm before
 * the form closes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using CommonLib;
using CommonLib.Control;
using CommonLib.Channels;
using CommonLib.Channels.Entities;

namespace CommonMessageForms
{
    public class CustomPresetForm : BaseForm
    {
        #region 변수정의
        /// <summary>
        /// Anchor point from the constructor. The Load handler uses it to place the form.
        /// </summary>
        private Point PosPopup;

        /// <summary>
        /// Raised whenever the scroll list raises its own OnAddPreset, with the same sender and
        /// arguments.
        /// </summary>
        public event EventHandler OnAddPreset;

        // UIs
        public CustomControls.CustomPresetScrollList PresetScrollList;

        /// <summary>
        /// Caps how many incoming presets are loaded and sets the UID range 1..255 that
        /// AddPresetList searches for a free slot.
        /// </summary>
        const int MAX_PRESET = 255;
        /// <summary>
        /// When true, LoadPresetList may insert a home-position row with UID 0.
        /// </summary>
        private bool m_bHomePosition;
        /// <summary>
        /// Tested as bit flags in LoadPresetList to choose the home row's pan, tilt and zoom
        /// values.
        /// </summary>
        private CHANNEL_SUB_TYPE m_nCameraSubType;
        /// <summary>
        /// Only consulted for the fixed camera type, where it chooses the home row's tilt and pan.
        /// </summary>
        private PTZ_INSTALL_TYPE m_nCameraInstType;
        
        private System.ComponentModel.IContainer components = null;
        #endregion 변수정의 끝

        public delegate void OnClose();
        /// <summary>
        /// Raised by CloseTitle just before the form closes.
        /// </summary>
        public event OnClose CloseForm;

        #region DataMember 정의
        public bool bHomePosition
        {
            get { return m_bHomePosition; }
            set { m_bHomePosition = value; }
        }

        public CHANNEL_SUB_TYPE nCameraSubType
        {
            get { return m_nCameraSubType; }
            set { m_nCameraSubType = value; }
        }

        public PTZ_INSTALL_TYPE nCameraInstType
        {
            get { return m_nCameraInstType; }
            set { m_nCameraInstType = value; }
        }
        #endregion DataMember 정의 끝

        #region 생성자, 소멸자
        /// <summary>
        /// Subscribes to the list and form events, then stores the anchor for the Load handler to
        /// use.
        /// </summary>
        public CustomPresetForm(Point PopPos)
        {
            InitializeComponent();

            TitleText = Language.GetInstance().GetText("IDS_CMS_PRESET");
            this.PresetScrollList.OnAddPreset += new EventHandler(PresetScrollList_OnAddPreset);
            this.MouseDown += new MouseEventHandler(CustomPresetForm_MouseDown);
            this.Load += new EventHandler(CustomPresetForm_Load);
            PosPopup = PopPos;
        }
        #endregion 생성자, 소멸자

        #region 메소드
        #region Private Method
        //-----------------------------------
        void CustomPresetForm_Load(object sender, EventArgs e)
        {
            // The form's bottom edge ends 50 px below the anchor. For example, Y=500 and
            // Height=400 give Top=150, so the bottom edge is at 550.
            this.Left = PosPopup.X + 20;
            this.Top = PosPopup.Y - (this.Size.Height - 50);
        }
        //-----------------------------------
        void CustomPresetForm_MouseDown(object sender, MouseEventArgs e)
        {
            // Clicking anywhere on the form takes focus back to it.
            this.Focus();
        }
        //-----------------------------------
        public Int32 OnResponse(RequestObj ResObj)
        {
            // Only GET_PTZ_PRESET is handled; other commands are ignored. The result is 0 in every
            // case.
            REQ_TYPE nCommand = ResObj.m_nCommand;
            switch (nCommand)
            {
                case REQ_TYPE.GET_PTZ_PRESET:
                    {
                        // Expects the first data entry of the response to be a PtzCtrl holding the
                        // preset items.
                        CommonLib.Control.PtzCtrl Source = (CommonLib.Control.PtzCtrl)ResObj.m_lstData[0];
                        LoadPresetList(Source.m_lstItem);                        
                    }
                    break;
            }

            return 0;
        }

        //-----------------------------------
        private void LoadPresetList(List<PtzCtrl.ListItem> Listitem)
        {
            // Clearing first makes each response replace the list rather than add to it.
            PresetScrollList.Clear();

            if (bHomePosition)
            {
                // Only the first incoming item is checked. If it already has index 0, no separate
                // home row is added, so UID 0 does not appear twice.
                if (Listitem.Count == 0 || (Listitem.Count > 0 && Listitem[0].m_nIndex != 0))//-- '0' is Home Position in Mch.
                {
                    CustomControls.CustomListItem HomeItem = new CustomControls.CustomListItem(CommonLib.Language.GetInstance().GetText("IDS_CMS_HOME_POSITION"));
                    HomeItem.UID = 0;//-- '0' is Home Position in Mch.

                    // Both flag tests need every bit of the type's value set. The PTZ type is
                    // tested first. If neither type matches, the home row is added without pan,
                    // tilt or zoom being set here.
                    if ((((long)nCameraSubType & (long)CHANNEL_SUB_TYPE.DALBEREX_PAN_TILT_ZOOM_CAMERA_TYPE) == (long)CHANNEL_SUB_TYPE.DALBEREX_PAN_TILT_ZOOM_CAMERA_TYPE))
                    {
                        HomeItem.fPan = 0;
                        HomeItem.fTilt = 0;
                        HomeItem.fZoom = (float)114.59;
                    }
                    else if (((long)nCameraSubType & (long)CHANNEL_SUB_TYPE.DALBEREX_FIX_CAMERA_TYPE) == (long)CHANNEL_SUB_TYPE.DALBEREX_FIX_CAMERA_TYPE)
                    {
                        // Wall, ground and ceiling installs get their own values. Any other
                        // install type gets the same values as ground.
                        if (m_nCameraInstType == PTZ_INSTALL_TYPE.PTZ_INSTALL_WALL)
                        {
                            HomeItem.fPan = (float)0.5;
                            HomeItem.fTilt = (float)0.5;
                            HomeItem.fZoom = (float)1.5;
                        }
                        else if (m_nCameraInstType == PTZ_INSTALL_TYPE.PTZ_INSTALL_GROUND)
                        {
                            HomeItem.fPan = (float)0;
                            HomeItem.fTilt = (float)0.6;
                            HomeItem.fZoom = (float)1.5;
                        }
                        else if (m_nCameraInstType == PTZ_INSTALL_TYPE.PTZ_INSTALL_CEILING)
                        {
                            HomeItem.fPan = (float)0;
                            HomeItem.fTilt = (float)0.7;
                            HomeItem.fZoom = (float)1.5;
                        }
                        else
                        {
                            HomeItem.fPan = (float)0;
                            HomeItem.fTilt = (float)0.6;
                            HomeItem.fZoom = (float)1.5;
                        }
                    }

                    PresetScrollList.Add(HomeItem);
                }
            }

            // At most 255 incoming presets are copied. A home row added above does not count
            // toward this limit.
            for (int i = 0; i < Listitem.Count; i++)
            {
                if (i == MAX_PRESET)
                    break;

                CustomControls.CustomListItem CtrlItem = new CustomControls.CustomListItem(Listitem[i].m_strName);
                CtrlItem.UID = Listitem[i].m_nIndex;
                CtrlItem.fPan = Listitem[i].m_fPan;
                CtrlItem.fTilt = Listitem[i].m_fTilt;
                CtrlItem.fZoom = Listitem[i].m_fZoom;

                PresetScrollList.Add(CtrlItem);
            }

            //정렬..
            PresetScrollList.SortPresetList();
        }

        //-----------------------------------
        public CommonLib.Control.PtzCtrl.ListItem AddPresetList()
        {
            // The count includes any home row. A full list returns null without adding anything.
            if (PresetScrollList.ListControl.Items.Count >= MAX_PRESET)
                return null;

            this.Focus();

            //-- Add active Item.
            CommonLib.Control.PtzCtrl.ListItem NewItem = new CommonLib.Control.PtzCtrl.ListItem();

            //-- Find Index.
            List<int> UID_Finder = new List<int>();
            // Entry i stands for UID i+1: 1 means free, 0 means taken.
            for (int i = 0; i < MAX_PRESET; i++)
                UID_Finder.Add(1);

            for (int i = 0; i < PresetScrollList.ListControl.Items.Count; i++)
            {
                CustomControls.CustomListItem Item = (CustomControls.CustomListItem)PresetScrollList.ListControl.Items[i];
                // Rows with UIDs outside 1..255 do not mark any slot. For example, existing UIDs
                // 0, 1, 2 and 4 leave UID 3 as the one assigned.
                if (Item.UID > 0 && Item.UID <= MAX_PRESET)
                    UID_Finder[(int)Item.UID - 1] = 0;
            }

            // Takes the lowest free UID, adds an empty-named row and opens its name box. The
            // returned item carries only that UID and the current, still empty, text. If no slot
            // is free, the result is null.
            for (int i = 0; i < MAX_PRESET; i++)
            {
                if (UID_Finder[i] == 1)
                {
                    CustomControls.CustomListItem CtrlItem = new CustomControls.CustomListItem("");
                    CtrlItem.UID = (uint)i + 1;

                    PresetScrollList.Add(CtrlItem);
                    PresetScrollList.MakeNameTextBoxForADD(CtrlItem);

                    NewItem.m_nIndex = CtrlItem.UID;
                    NewItem.m_strName = CtrlItem.ItemText;

                    return NewItem;
                }
            }

            return null;
        }

        //-----------------------------------
        private void PresetScrollList_OnAddPreset(object sender, EventArgs e)
        {
            // Passes the list's add request on to subscribers of this form's OnAddPreset.
            OnAddPreset(sender, e);
        }

        //-----------------------------------
        public CommonLib.Control.PtzCtrl.ListItem DelPresetList()
        {
            // The screen holding this form is passed to the confirmation dialog.
            Screen pScreen = Screen.FromControl(this);

            string strMSG = CommonLib.Language.GetInstance().GetText("IDS_CMS_DELETE_PRESET_MSG");
            TwoBtnForm TWOBTN = new TwoBtnForm(CommonLib.Language.GetInstance().GetText("IDS_CMS_DELETE_PRESET"), MSG_IMAGE_TYPE.NONE, MSG_FORM_TYPE.OK_CANCEL, pScreen);
            TWOBTN.MessageText = strMSG;
            TWOBTN.ShowDialog();
            // Cancelling the dialog, or confirming with no pressed row, returns null and deletes
            // nothing.
            if (TWOBTN.DialogResult == DialogResult.OK)
            {
                CommonLib.Control.PtzCtrl.ListItem NewItem = new CommonLib.Control.PtzCtrl.ListItem();

                CustomControls.CustomListItem CtrlItem = PresetScrollList.ListControl.PressedItem;
                if (CtrlItem != null)
                {

                    NewItem.m_nIndex = CtrlItem.UID;
                    NewItem.m_strName = CtrlItem.ItemText;

                    // Clearing PressedItem after the delete stops a later call from acting on the
                    // removed row.
                    PresetScrollList.Delete(PresetScrollList.ListControl.PressedItem);
                    PresetScrollList.ListControl.PressedItem = null;

                    return NewItem;
                }
            }

            return null;
        }

        //-----------------------------------
        public void ModifyPreset()
        {
            CommonLib.Control.PtzCtrl.ListItem NewItem = new CommonLib.Control.PtzCtrl.ListItem();

            // Opens the name editor for the pressed row. Nothing happens if no row is pressed.
            CustomControls.CustomListItem ctrItem = PresetScrollList.ListControl.PressedItem;
            if (ctrItem != null)
            {
                PresetScrollList.MakeNameTextBoxForMODIFY(ctrItem);
            }
        }

        //-----------------------------------
        public CommonLib.Control.PtzCtrl.ListItem SelectPreset()
        {
            CommonLib.Control.PtzCtrl.ListItem NewItem = new CommonLib.Control.PtzCtrl.ListItem();

            // Unlike add and delete, the result here also carries the row's pan, tilt and zoom.
            // The result is null when no row is pressed.
            CustomControls.CustomListItem CtrlItem = PresetScrollList.ListControl.PressedItem;
            if (CtrlItem != null)
            {
                NewItem.m_nIndex = CtrlItem.UID;
                NewItem.m_fPan = CtrlItem.fPan;
                NewItem.m_fTilt = CtrlItem.fTilt;
                NewItem.m_fZoom = CtrlItem.fZoom;
                NewItem.m_strName = CtrlItem.ItemText;

                return NewItem;
            }

            return null;
        }
        //--------------------------------------------------------------------------------
        public override void CloseTitle()
        {
            // DialogResult is set before CloseForm is raised, so handlers of that event can
            // already read OK.
            DialogResult = DialogResult.OK;
            CloseForm();            
            this.Close();
        }

        #endregion Private Method

        #endregion 메소드 끝

        #region Override Method
        //---------------------------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            // Releases the designer container only during explicit disposal, then lets the base
            // form clean up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Override Method End

        #region Window Form 디자인 코드

        /// <summary>
        /// Builds the single scroll list at a fixed position inside a 320x373 client area. TopMost
        /// is set once layout resumes, keeping the popup above other windows.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomPresetForm));
            this.PresetScrollList = new CustomControls.CustomPresetScrollList();
            this.SuspendLayout();
            // 
            // PresetScrollList
            // 
            this.PresetScrollList.Font = new System.Drawing.Font(CommUtil.GetDefaultFont(), 9F);
            this.PresetScrollList.Cursor = System.Windows.Forms.Cursors.Default;
            this.PresetScrollList.Location = new System.Drawing.Point(15, 41);
            this.PresetScrollList.Name = "PresetScrollList";
            this.PresetScrollList.Size = new System.Drawing.Size(290, 318);
            this.PresetScrollList.TabIndex = 2;
            this.PresetScrollList.TabStop = false;
            // 
            // CustomPresetForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(320, 373);
            this.Controls.Add(this.PresetScrollList);
            this.Name = "CustomPresetForm";
            this.Text = "CustomPresetForm";
            this.Controls.SetChildIndex(this.PresetScrollList, 0);
            this.ResumeLayout(false);
            this.TopMost = true;
        }
        #endregion
    }
}
