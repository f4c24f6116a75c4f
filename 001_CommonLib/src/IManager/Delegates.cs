namespace CommonLib.IManager
{
    public delegate int DeleOnMedia(MediaObj media);
}
