/*
 * Plain map objects (icons, the home view, favourite routes and floor layers), each holding its
 * identity, position and look in settable properties that the constructors fill from their
 * arguments one for one. Each class has a Clone that returns a separate object built by
 * MemberwiseClone. The copied fields are strings, numbers, enums and PointLatLng structs, so only
 * the route's point list would be shared, and GMapFavoriteRoute copies that list itself.
 */
using System.Collections.Generic;
using DllGoogleMapViewerMan.Common;

namespace DllGoogleMapViewerMan.Model
{
    /// <summary>
    /// An object drawn on the map, with its size and its size when pinned.
    /// </summary>
    public class GMapUIObject
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public double ObjectWidth { get; set; }
        public double ObjectHeight { get; set; }
        public double PinnedWidth { get; set; }
        public double PinnedHeight { get; set; }

        /// <summary>
        /// MemberwiseClone creates an object of the runtime type, so cloning a GMapIcon gives a
        /// GMapIcon with its own fields copied too, returned typed as the base class.
        /// </summary>
        public virtual GMapUIObject Clone()
        {
            return (GMapUIObject)MemberwiseClone();
        }
    }

    /// <summary>
    /// An icon: an image at a point, with a text beside it.
    /// </summary>
    public class GMapIcon : GMapUIObject
    {
        /// <summary>
        /// Neither the Id nor the sizes are checked: duplicates, empty names and zero or negative
        /// sizes are stored as given.
        /// </summary>
        public GMapIcon(string strId, string strName, PointLatLng centerLatLng, string strText, double dTextSize, string strTextColor,
            bool bIsVisibleText, GMapTextPosition textAlign, string strFileNameExtOnly, string strDescription, bool bIsVisible,
            bool bIsSelectable, bool bIsLocked, double dObjectWidth, double dObjectHeight, double dObjectX, double dObjectY,
            double dPinnedWidth, double dPinnedHeight, string strLinkedId)
        {
            Id = strId;
            Name = strName;
            CenterLatLng = centerLatLng;
            Text = strText;
            TextSize = dTextSize;
            TextColor = strTextColor;
            IsVisibleText = bIsVisibleText;
            TextAlign = textAlign;
            FileNameExtOnly = strFileNameExtOnly;
            IsLocked = bIsLocked;
            ObjectWidth = dObjectWidth;
            ObjectHeight = dObjectHeight;
            ObjectX = dObjectX;
            ObjectY = dObjectY;
            PinnedWidth = dPinnedWidth;
            PinnedHeight = dPinnedHeight;
        }

        public PointLatLng CenterLatLng { get; set; }
        public string Text { get; set; }
        public double TextSize { get; set; }
        public string TextColor { get; set; }
        public bool IsVisibleText { get; set; }
        public GMapTextPosition TextAlign { get; set; }
        public string FileNameExtOnly { get; set; }
        public bool IsLocked { get; set; }
        public double ObjectX { get; set; }
        public double ObjectY { get; set; }
    }

    /// <summary>
    /// Where the map opens: its centre and zoom level.
    /// </summary>
    public class GMapHome
    {
        public PointLatLng CenterLatLng { get; set; }
        public int ZoomLevel { get; set; }

        /// <summary>
        /// Every property is a value type, so the copy shares nothing with the original.
        /// </summary>
        public GMapHome Clone()
        {
            return (GMapHome)MemberwiseClone();
        }
    }

    /// <summary>
    /// A route drawn on the map through its points.
    /// </summary>
    public class GMapFavoriteRoute
    {
        public GMapFavoriteRoute(string strId, string strName, string strLineColor, int nLineThicknessMiter, List<PointLatLng> lstPoint,
            double dOpacity, string strDescription)
        {
            Id = strId;
            Name = strName;
            LineColor = strLineColor;
            LineThicknessMiter = nLineThicknessMiter;
            // The caller's list object itself is stored, so points the caller later adds to or
            // removes from that list show up in the route.
            Points = lstPoint;
            Opacity = dOpacity;
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public string LineColor { get; set; }
        public int LineThicknessMiter { get; set; }
        public List<PointLatLng> Points { get; set; }
        public double Opacity { get; set; }

        /// <summary>
        /// MemberwiseClone alone would leave both routes holding one list; the new list gives the
        /// copy its own points, and since PointLatLng is a struct, each point is copied by value.
        /// </summary>
        public GMapFavoriteRoute Clone()
        {
            GMapFavoriteRoute copy = (GMapFavoriteRoute)MemberwiseClone();
            copy.Points = new List<PointLatLng>(Points);
            return copy;
        }
    }
}

namespace DllGoogleMapViewerMan.Model.Layers
{
    /// <summary>
    /// A floor plan laid over the map between two corners, its image turned by an angle.
    /// </summary>
    public class GMapFloorLayer
    {
        public GMapFloorLayer(string strId, string strName, PointLatLng topLeft, PointLatLng bottomRight, string strBackImageFileNameExtOnly,
            string strDescription, double dBackImageRotateAngle, GMapObjectType objectType, string strParentId, bool bIsVisible)
        {
            Id = strId;
            Name = strName;
            TopLeft = topLeft;
            BottomRight = bottomRight;
            BackImageFileNameExtOnly = strBackImageFileNameExtOnly;
            BackImageRotateAngle = dBackImageRotateAngle;
            ObjectType = objectType;
        }

        public string Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Two corners in latitude and longitude that fix where the floor image is laid over the
        /// map before BackImageRotateAngle turns it.
        /// </summary>
        public PointLatLng TopLeft { get; set; }
        public PointLatLng BottomRight { get; set; }
        public string BackImageFileNameExtOnly { get; set; }
        public double BackImageRotateAngle { get; set; }
        public GMapObjectType ObjectType { get; set; }

        /// <summary>
        /// The fields are strings, PointLatLng structs, a double and an enum, so the shallow copy
        /// is independent of the original.
        /// </summary>
        public GMapFloorLayer Clone()
        {
            return (GMapFloorLayer)MemberwiseClone();
        }
    }
}
