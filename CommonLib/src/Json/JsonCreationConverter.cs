/*
 * Deserializes JSON objects into the right concrete class by looking at their content before any
 * member is set. The generic base converter claims every type assignable to T. It loads the whole
 * object into a JObject and asks the subclass's Create for an instance. It then has the serializer
 * populate that instance from a second reader over the same JObject. JsonObjectConverter supplies
 * Create for BaseObj: it compares the "TypeName" string against a fixed run of class names and
 * builds an empty instance of the first match, or a plain BaseObj when none matches. Creation must
 * come before population, because Create only builds the shell and every member value comes from
 * Populate.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Linq;

namespace CommonLib.Json
{
    /// <summary>
    /// Picks the concrete type from the JSON content, then lets the serializer fill in its fields.
    /// </summary>
    public abstract class JsonCreationConverter<T> : JsonConverter
    {
        /// <summary>
        /// The returned instance goes straight to Populate as the target. Any change Create makes
        /// to jsonObject is also seen by Populate, because the same JObject is read again
        /// afterwards.
        /// </summary>
        protected abstract T Create(Type objectType, JObject jsonObject);

        /// <summary>
        /// Registering the converter for T takes over deserialization of T and of every type
        /// derived from it. Properties whose declared type is a subclass of T are also routed here.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            // For example, with T = BaseObj, a Camera (which Create returns as a BaseObj) gives
            // true and string gives false.
            return typeof(T).IsAssignableFrom(objectType);
        }

        /// <summary>
        /// The whole object is read into memory first, so Create can inspect it before any field is
        /// assigned.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null returns null without calling Create, so null properties and array
            // entries stay null. Any other token that does not start an object, such as an array
            // or a number, makes JObject.Load throw.
            if (reader.TokenType == JsonToken.Null)
                return null;

            // Load JObject from stream
            JObject jsonObject = JObject.Load(reader);

            // Create target object based on JObject
            T target = Create(objectType, jsonObject);

            // Populate the object properties
            serializer.Populate(jsonObject.CreateReader(), target);

            // existingValue is never used, so a fresh instance from Create is always returned even
            // when the serializer offers an object to reuse.
            return target;
        }

        /// <summary>
        /// This converter only reads. Serializing through it throws.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Maps the "TypeName" value to a new, empty instance.
    /// </summary>
    public class JsonObjectConverter : JsonCreationConverter<BaseObj>
    {
        /// <summary>
        /// Matching uses the short class name without the namespace, so two classes with the same
        /// name would collide and the first check below would win.
        /// </summary>
        protected override BaseObj Create(Type objectType, JObject jsonObject)
        {
            // A missing "TypeName" key gives null here, and ToString then throws
            // NullReferenceException.
            var typeName = jsonObject["TypeName"].ToString();

            // objectType is ignored: only the "TypeName" string decides the class, whatever type
            // the property declares. Comparison is ordinal and case-sensitive, so "camera" matches
            // nothing. For example, {"TypeName":"Camera"} fails the first five checks and returns
            // at the sixth with a Camera built from two empty Guids.
            if (typeName == typeof(CommonLib.Channels.BaseComponent).Name) {
                // The constructor arguments are empty placeholders. The real identifiers come from
                // the JSON during Populate.
                return new CommonLib.Channels.BaseComponent(Guid.Empty, Guid.Empty, CHANNEL_TYPE.NONE);
            }

            // Each check is an exact equality, so the order of the checks only matters if two
            // classes share a short name.
            if (typeName == typeof(CommonLib.Channels.BaseChannel).Name) {
                return new CommonLib.Channels.BaseChannel(Guid.Empty, Guid.Empty, CHANNEL_TYPE.NONE);
            }

            // ManagementServer and MediaGateway take only the two Guid placeholders and no channel
            // type.
            if (typeName == typeof(CommonLib.Channels.ManagementServer).Name) {
                return new CommonLib.Channels.ManagementServer(Guid.Empty, Guid.Empty);
            }

            if (typeName == typeof(CommonLib.Channels.MediaGateway).Name) {
                return new CommonLib.Channels.MediaGateway(Guid.Empty, Guid.Empty);
            }

            if (typeName == typeof(CommonLib.Channels.Recorder).Name) {
                // Recorder takes a recorder-type argument instead of a channel type, given NONE as
                // its placeholder.
                return new CommonLib.Channels.Recorder(Guid.Empty, Guid.Empty, CommonLib.Channels.RECORDER_TYPE.NONE);
            }

            if (typeName == typeof(CommonLib.Channels.Camera).Name) {
                return new CommonLib.Channels.Camera(Guid.Empty, Guid.Empty);
            }

            if (typeName == typeof(CommonLib.Channels.Sensor).Name) {
                return new CommonLib.Channels.Sensor(Guid.Empty, Guid.Empty);
            }

            if (typeName == typeof(CommonLib.Channels.Relay).Name) {
                return new CommonLib.Channels.Relay(Guid.Empty, Guid.Empty);
            }

            if (typeName == typeof(CommonLib.Channels.Epos).Name) {
                return new CommonLib.Channels.Epos(Guid.Empty, Guid.Empty);
            }

            // The entity classes take a single Guid, again a placeholder that the JSON members
            // overwrite during Populate.
            if (typeName == typeof(CommonLib.Channels.Entities.LiveVideoEntity).Name) {
                return new CommonLib.Channels.Entities.LiveVideoEntity(Guid.Empty);
            }

            if (typeName == typeof(CommonLib.Channels.Entities.PlaybackVideoEntity).Name) {
                return new CommonLib.Channels.Entities.PlaybackVideoEntity(Guid.Empty);
            }

            if (typeName == typeof(CommonLib.Channels.Entities.TalkEntity).Name) {
                return new CommonLib.Channels.Entities.TalkEntity(Guid.Empty);
            }

            // From here on every class has a parameterless constructor, so the instance holds only
            // its default state until Populate runs.
            if (typeName == typeof(CommonLib.Control.LogInMedia).Name) {
                return new CommonLib.Control.LogInMedia();
            }

            if (typeName == typeof(CommonLib.Control.MediaReq).Name) {
                return new CommonLib.Control.MediaReq();
            }

            if (typeName == typeof(CommonLib.Control.MediaCtrl).Name) {
                return new CommonLib.Control.MediaCtrl();
            }

            if (typeName == typeof(CommonLib.Control.MediaTalkCtrl).Name) {
                return new CommonLib.Control.MediaTalkCtrl();
            }

            if (typeName == typeof(CommonLib.Control.TalkInfo).Name) {
                return new CommonLib.Control.TalkInfo();
            }

            if (typeName == typeof(CommonLib.Control.DeviceIpScan).Name) {
                return new CommonLib.Control.DeviceIpScan();
            }

            if (typeName == typeof(CommonLib.Control.DeviceIpInstall).Name) {
                return new CommonLib.Control.DeviceIpInstall();
            }

            if (typeName == typeof(CommonLib.Control.VideoInfo).Name) {
                return new CommonLib.Control.VideoInfo();
            }

            if (typeName == typeof(CommonLib.Control.VideoProfile).Name) {
                return new CommonLib.Control.VideoProfile();
            }

            if (typeName == typeof(CommonLib.Control.VideoProfileInfo).Name) {
                return new CommonLib.Control.VideoProfileInfo();
            }
            // Equality rather than prefix matching keeps related names apart: "IVRuleInfo" will
            // not match any longer or shorter name.
            if (typeName == typeof(CommonLib.Control.IVRuleInfo).Name)
            {
                return new CommonLib.Control.IVRuleInfo();
            }
            if (typeName == typeof(CommonLib.Control.SearchAuthority).Name) {
                return new CommonLib.Control.SearchAuthority();
            }

            if (typeName == typeof(CommonLib.Control.SearchTime).Name) {
                return new CommonLib.Control.SearchTime();
            }

            if (typeName == typeof(CommonLib.Control.SearchOverlapTrack).Name) {
                return new CommonLib.Control.SearchOverlapTrack();
            }

            // SearchMotionGrid comes before SearchMotion, but since names must be equal,
            // "SearchMotion" still falls through to the next check.
            if (typeName == typeof(CommonLib.Control.SearchMotionGrid).Name) {
                return new CommonLib.Control.SearchMotionGrid();
            }

            if (typeName == typeof(CommonLib.Control.SearchMotion).Name) {
                return new CommonLib.Control.SearchMotion();
            }

            if (typeName == typeof(CommonLib.Control.ForensicSearch).Name) {
                return new CommonLib.Control.ForensicSearch();
            }

            // HeatmapGrid and HeatmapGridSearchQuery are distinct names. The shorter one being
            // checked first does not capture the longer.
            if (typeName == typeof(CommonLib.Control.HeatmapGrid).Name) {
                return new CommonLib.Control.HeatmapGrid();
            }

            if (typeName == typeof(CommonLib.Control.HeatmapGridSearchQuery).Name) {
                return new CommonLib.Control.HeatmapGridSearchQuery();
            }

            if (typeName == typeof(CommonLib.Control.PosSearchQuery).Name) {
                return new CommonLib.Control.PosSearchQuery();
            }

            if (typeName == typeof(CommonLib.Control.PosSearchResult).Name) {
                return new CommonLib.Control.PosSearchResult();
            }

            if (typeName == typeof(CommonLib.Control.PtzCtrl).Name) {
                return new CommonLib.Control.PtzCtrl();
            }

            if (typeName == typeof(CommonLib.Control.AlarmOutCtrl).Name) {
                return new CommonLib.Control.AlarmOutCtrl();
            }

            if (typeName == typeof(CommonLib.Control.ExtAuxCtrl).Name) {
                return new CommonLib.Control.ExtAuxCtrl();
            }

            if (typeName == typeof(CommonLib.Control.DayNightCtrl).Name) {
                return new CommonLib.Control.DayNightCtrl();
            }

            if (typeName == typeof(CommonLib.Control.DefogCtrl).Name) {
                return new CommonLib.Control.DefogCtrl();
            }

            if (typeName == typeof(CommonLib.Control.SmAssignInfo).Name) {
                return new CommonLib.Control.SmAssignInfo();
            }

            if (typeName == typeof(CommonLib.Control.PowerCtrl).Name) {
                return new CommonLib.Control.PowerCtrl();
            }

            // The three autotracking names share a prefix, and each still matches only its own
            // class.
            if (typeName == typeof(CommonLib.Control.AutotrackingOptions).Name) {
                return new CommonLib.Control.AutotrackingOptions();
            }
            if (typeName == typeof(CommonLib.Control.AutotrackingControl).Name) {
                return new CommonLib.Control.AutotrackingControl();
            }
            if (typeName == typeof(CommonLib.Control.Autotracking).Name) {
                return new CommonLib.Control.Autotracking();
            }

            // ImageFocusControl and ImageFocusOptions are checked far apart. Moving either check
            // has no effect on which one matches.
            if (typeName == typeof(CommonLib.Control.ImageFocusControl).Name) {
                return new CommonLib.Control.ImageFocusControl();
            }

            if (typeName == typeof(CommonLib.Control.ImageEnhancementOptions).Name) {
                return new CommonLib.Control.ImageEnhancementOptions();
            }
            if (typeName == typeof(CommonLib.Control.ImageEnhancement).Name) {
                return new CommonLib.Control.ImageEnhancement();
            }

            if (typeName == typeof(CommonLib.Control.ImageCameraOptions).Name) {
                return new CommonLib.Control.ImageCameraOptions();
            }
            if (typeName == typeof(CommonLib.Control.ImageCamera).Name) {
                return new CommonLib.Control.ImageCamera();
            }
            
            if (typeName == typeof(CommonLib.Control.ImageFocusOptions).Name) {
                return new CommonLib.Control.ImageFocusOptions();
            }

            // Bookmark and BookmarkQuery are separate classes. A "BookmarkQuery" string fails this
            // check and matches the next one.
            if (typeName == typeof(CommonLib.Control.Bookmark).Name) {
                return new CommonLib.Control.Bookmark();
            }

            if (typeName == typeof(CommonLib.Control.BookmarkQuery).Name) {
                return new CommonLib.Control.BookmarkQuery();
            }

            if (typeName == typeof(CommonLib.Control.Thumbnail).Name) {
                return new CommonLib.Control.Thumbnail();
            }

            if (typeName == typeof(CommonLib.Control.OpenAppList).Name) {
                return new CommonLib.Control.OpenAppList();
            }

            if (typeName == typeof(CommonLib.Control.SwUpgrade).Name) {
                return new CommonLib.Control.SwUpgrade();
            }

            if (typeName == typeof(CommonLib.Control.CfgImport).Name) {
                return new CommonLib.Control.CfgImport();
            }

            if (typeName == typeof(CommonLib.Control.CfgExport).Name) {
                return new CommonLib.Control.CfgExport();
            }

            if (typeName == typeof(CommonLib.Control.MediaServerConfig).Name) {
                return new CommonLib.Control.MediaServerConfig();
            }

            // A class added to the model is only recognized once a check for its name is added
            // before the fallback below. Until then it is deserialized as a plain BaseObj.
            if (typeName == typeof(CommonLib.Control.HeartBeat).Name) {
                return new CommonLib.Control.HeartBeat();
            }

            if (typeName == typeof(CommonLib.Control.MulticastInfo).Name) {
                return new CommonLib.Control.MulticastInfo();
            }

            if (typeName == typeof(CommonLib.Control.DdnsRegister).Name) {
                return new CommonLib.Control.DdnsRegister();
            }

            if (typeName == typeof(CommonLib.Control.SnmpInfo).Name) {
                return new CommonLib.Control.SnmpInfo();
            }

            if (typeName == typeof(CommonLib.Control.CodecInfo).Name) {
                return new CommonLib.Control.CodecInfo();
            }

            // Entries need not be grouped by namespace. Channels, entities and control classes are
            // all matched by short name alone.
            if (typeName == typeof(CommonLib.Control.CameraResolution).Name) {
                return new CommonLib.Control.CameraResolution();
            }
            
            if (typeName == typeof(CommonLib.Control.VideoSetInfo).Name) {
                return new CommonLib.Control.VideoSetInfo();
            }
            if (typeName == typeof(CommonLib.Control.MultiPasswordInfo).Name) {
                return new CommonLib.Control.MultiPasswordInfo();
            }
            // This is the last named check. An unrecognized name has been compared against every
            // name above before reaching the fallback.
            if (typeName == typeof(CommonLib.Control.DdnsTest).Name) {
                return new CommonLib.Control.DdnsTest();
            }

            // An unknown name is logged, not thrown. A plain BaseObj is returned and populated, so
            // the fields of the unknown type are lost.
            System.Diagnostics.Trace.WriteLine(string.Format("[ERROR] JsonObjectConverter.Create : {0} class is not implemented", typeName));

            // This path runs only when "TypeName" exists but equals none of the names above. A
            // missing key has already thrown earlier, so it never gets here. The plain BaseObj
            // returned is then populated like any match.
            return new BaseObj();
        }
    }
}
