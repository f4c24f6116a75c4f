using System;

namespace ConfigurationManager.Utilities.DragDrop
{
    /// <summary>
    /// A tree node that can be dragged: what it carries and of which type.
    /// </summary>
    public interface IDragable
    {
        Type DataType { get; }
        object Data { get; }
    }

    /// <summary>
    /// A tree node that takes dropped data.
    /// </summary>
    public interface IDropable
    {
        bool CheckDropable(object data);
        void Drop(object data, int index = -1);
        int Remove(object data);
    }
}
