/*
 * Fills the category labels of the parent's advanced search panel with text from the parent's
 * localized string set. It re-reads every string each time it is called, so calling it again
 * relabels the panel from whatever the string set then holds.
 */
using System.Windows.Forms;
using CommonLib;
using NAudio;


namespace CommonModuleLib
{
    public class CategoryCtrl : Control
    {
        private MenuComponent m_parent;

        public CategoryCtrl(MenuComponent send_Instance)
        {
            // Init_Language reads the panel and the string set through this parent, so both must
            // exist before it is called.
            m_parent = send_Instance;
        }

        public void Init_Language()
        {
            m_parent.AdvancedSearchPanel.lbl_All.Text = m_parent.Strings.str_All;
            m_parent.AdvancedSearchPanel.lbl_Continue.Text = m_parent.Strings.str_Continuous;
            m_parent.AdvancedSearchPanel.lbl_Manual.Text = m_parent.Strings.str_Manual;
            m_parent.AdvancedSearchPanel.lbl_AudioDetect.Text = m_parent.Strings.str_AudioDetect;
            m_parent.AdvancedSearchPanel.lbl_EdgeStorageBackup.Text = m_parent.Strings.str_EdgeStorageBackup;
            m_parent.AdvancedSearchPanel.lbl_UserDefinedEvent.Text = m_parent.Strings.str_UserDefinedEvent;
            // The alarm label takes the sensor string, not one named for alarms.
            m_parent.AdvancedSearchPanel.lbl_Alarm.Text = m_parent.Strings.str_Sensor;
            m_parent.AdvancedSearchPanel.lbl_Motion.Text = m_parent.Strings.str_Motion;
            m_parent.AdvancedSearchPanel.lbl_Loss.Text = m_parent.Strings.str_VideoLoss;
            m_parent.AdvancedSearchPanel.lbl_IV.Text = m_parent.Strings.str_IV;
            m_parent.AdvancedSearchPanel.lbl_pass.Text = m_parent.Strings.str_Passing;
            m_parent.AdvancedSearchPanel.lbl_Enter.Text = m_parent.Strings.str_Entering;
            m_parent.AdvancedSearchPanel.lbl_Exit.Text = m_parent.Strings.str_Exiting;
            // One label covers both directions, joining the two strings with a slash, e.g.
            // "Appearing/Disappearing" when the strings read so.
            m_parent.AdvancedSearchPanel.lbl_Appear.Text = string.Format("{0}/{1}", m_parent.Strings.str_Appearing, m_parent.Strings.str_Disappearing);
            m_parent.AdvancedSearchPanel.lbl_CheckTracking.Text = m_parent.Strings.str_Tracking;
            m_parent.AdvancedSearchPanel.lbl_CheckFace.Text = m_parent.Strings.str_FaceDetecting;
            m_parent.AdvancedSearchPanel.lbl_CheckScene.Text = m_parent.Strings.str_SceneChange;
            // Reuses str_IV, so this label shows the same text as lbl_IV.
            m_parent.AdvancedSearchPanel.lbl_IVNormal.Text = m_parent.Strings.str_IV;
           
            // A fixed literal, not taken from Strings, so it reads "Defocus" in every language.
            m_parent.AdvancedSearchPanel.lbl_RSDefocus.Text = "Defocus";

        }
    }
}
