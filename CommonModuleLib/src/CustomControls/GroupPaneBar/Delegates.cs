/*
 * Declares the two handler signatures for group pane events, each taking a sender and arguments.
 */
namespace CustomControls.GroupPaneBar
{
    public delegate void GroupPaneEventHandler(object sender, GroupPaneEventArgs eventArgs);

    public delegate void GroupPaneCancelEventHandler(object sender, GroupPaneCancelEventArgs eventArgs);
}
