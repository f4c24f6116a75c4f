namespace CustomControls.CustomScrollBar
{
    /// <summary>
    /// The vertical bar of CustomScrollablePanel.
    /// </summary>
    public class CustomVScrollBar : CommonCustomControlLib.CustomVScrollBar
    {
    }

    /// <summary>
    /// The horizontal bar of CustomScrollablePanel: the same bar lying down, its value running
    /// left to right.
    /// </summary>
    public class CustomHScrollBar : CommonCustomControlLib.CustomVScrollBar
    {
        public CustomHScrollBar()
        {
            m_bHorizontal = true;
        }
    }
}
