namespace CommonLib.IManager
{
    /// <summary>
    /// Media handed from manager to manager.
    /// </summary>
    public class MediaObj
    {
    }
}
