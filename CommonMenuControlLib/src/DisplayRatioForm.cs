/*
 * Two popup pickers that change how screens are divided. DisplayRatioForm turns each entry of
 * PATTERNS into a toggle button. A click writes that pattern and the stored screen mode into the
 * layout of every screen in Ref_lstscreen, then re-marks the buttons. So Ref_lstscreen and
 * SetScreenMode should be set before a click. MapDisplayRatioForm changes only the screen mode of
 * the one screen given to ActivateMapDisplayRatio. Both forms close when they lose activation.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using XScreenCtrl;

namespace CommonMenuControlLib
{
    /// <summary>
    /// Picks how a screen is divided: a button per pattern; the chosen pattern is laid on the
    /// screens with their cameras kept. The current pattern shows pressed.
    /// </summary>
    public class DisplayRatioForm : Form
    {
        /// <summary>
        /// The order here is the order of the buttons in the flow panel.
        /// </summary>
        private static readonly LAYOUT_PATTERN[] PATTERNS =
        {
            LAYOUT_PATTERN.MULIVIEW_1, LAYOUT_PATTERN.MULIVIEW_4, LAYOUT_PATTERN.MULIVIEW_6_1, LAYOUT_PATTERN.MULIVIEW_8,
            LAYOUT_PATTERN.MULTIVIEW_9, LAYOUT_PATTERN.MULIVIEW_13, LAYOUT_PATTERN.MULIVIEW_16, LAYOUT_PATTERN.MULIVIEW_20,
        };

        private readonly FlowLayoutPanel m_pnlPattern = new FlowLayoutPanel { Dock = DockStyle.Fill };
        /// <summary>
        /// Holds the enum's default until SetScreenMode is called; ApplyPattern copies it into
        /// every layout.
        /// </summary>
        private SCREEN_MODE m_nScreenMode;

        /// <summary>
        /// The screens the pattern is laid on.
        /// </summary>
        public List<XScreen> Ref_lstscreen = new List<XScreen>();

        public DisplayRatioForm()
        {
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            m_pnlPattern.AutoSize = true;
            foreach (LAYOUT_PATTERN pattern in PATTERNS)
            {
                // A button-style CheckBox, so the current pattern can show pressed; Tag carries
                // the pattern that the click handler casts back.
                CheckBox button = new CheckBox { Appearance = Appearance.Button, Text = pattern.ToString(), Tag = pattern, AutoSize = true };
                button.Click += (s, e) => ApplyPattern((LAYOUT_PATTERN)((Control)s).Tag);
                m_pnlPattern.Controls.Add(button);
            }
            Controls.Add(m_pnlPattern);
            // Clicking anywhere outside the popup closes it.
            Deactivate += (s, e) => Close();
        }

        public void SetScreenMode(SCREEN_MODE nScreenMode)
        {
            m_nScreenMode = nScreenMode;
        }

        public void SetCurrentLayoutPattern(LAYOUT_PATTERN nPattern)
        {
            // The cast holds because the constructor adds only CheckBoxes to this panel. A pattern
            // missing from PATTERNS leaves every button unpressed.
            foreach (CheckBox button in m_pnlPattern.Controls)
                button.Checked = (LAYOUT_PATTERN)button.Tag == nPattern;
        }

        /// <summary>
        /// Follows the screens' tile choice: a chosen tile closes the form.
        /// </summary>
        public void ConnectOnNotifySelectedTileStatus()
        {
            // Subscribes only to the screens in the list at call time, so fill Ref_lstscreen
            // first.
            foreach (XScreen screen in Ref_lstscreen)
                screen.SelectedTileStatus += OnSelectedTileStatus;
            // Unsubscribing on close keeps the screens from calling into the closed form.
            FormClosed += (s, e) =>
            {
                foreach (XScreen screen in Ref_lstscreen)
                    screen.SelectedTileStatus -= OnSelectedTileStatus;
            };
        }

        private void OnSelectedTileStatus(XScreen screen, TileStatus tile, bool bSelected)
        {
            if (bSelected)
                Close();
        }

        private void ApplyPattern(LAYOUT_PATTERN nPattern)
        {
            foreach (XScreen screen in Ref_lstscreen)
            {
                Layout layout = screen.GetLayout();
                layout.m_nPattern = nPattern;
                layout.m_nScreenMode = m_nScreenMode;
                screen.SetLayout(layout, true);
            }
            // A click has already toggled the clicked box by itself; this call makes it the only
            // pressed box, even if it was pressed before and the click unchecked it.
            SetCurrentLayoutPattern(nPattern);
        }
    }

    /// <summary>
    /// Picks how a map screen is divided: one map, four maps or the map over the whole screen.
    /// </summary>
    public class MapDisplayRatioForm : Form
    {
        private XScreen m_Screen;

        public MapDisplayRatioForm()
        {
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true };
            foreach (SCREEN_MODE mode in new[] { SCREEN_MODE.MAP_1P, SCREEN_MODE.MAP_4P, SCREEN_MODE.MAP_FULL })
            {
                Button button = new Button { Text = mode.ToString(), Tag = mode, AutoSize = true };
                button.Click += (s, e) => ApplyMode((SCREEN_MODE)((Control)s).Tag);
                panel.Controls.Add(button);
            }
            Controls.Add(panel);
            Deactivate += (s, e) => Close();
        }

        /// <summary>
        /// The map screen the division is chosen for.
        /// </summary>
        public void ActivateMapDisplayRatio(XScreen screen)
        {
            m_Screen = screen;
        }

        private void ApplyMode(SCREEN_MODE nMode)
        {
            // Before ActivateMapDisplayRatio, clicks do nothing and the form stays open.
            if (m_Screen == null)
                return;
            Layout layout = m_Screen.GetLayout();
            layout.m_nScreenMode = nMode;
            m_Screen.UpdateMapLayout(layout);
            // Unlike DisplayRatioForm, which stays open across clicks, this closes after one
            // choice.
            Close();
        }
    }
}
