/*
 * Keeps a table of event settings keyed by LOG_TYPE, where each EventInfo holds a unit category,
 * use type, priority, colour, localized name and description, an external key and several flags.
 * Init clears the table and refills it with built-in rows through the eight-argument Add, which
 * takes its texts from GetDefaultEventName and GetDefaultEventDescription. Callers read entries
 * with Get and the two GetList overloads, edit them with Update and remove them with Delete. After
 * a language switch, RefreshLanguage rewrites each listed entry's name and, while its default flag
 * is on, its description. Every method that touches the SortedList locks it, but the EventInfo
 * objects handed out are live and shared.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using CommonLib;

namespace CommonLib.Control
{
    // 이벤트 테이블 관리
    [Serializable]
    public class EventTable : BaseObj
    {
        /// <summary>
        /// Keyed by LOG_TYPE, so GetList returns entries in enum value order, not in the order Init
        /// adds them. The list itself is the lock object for every method below.
        /// </summary>
        SortedList<LOG_TYPE, EventInfo> m_lstEventInfo = new SortedList<LOG_TYPE, EventInfo>();

        /// <summary>
        /// Leaves the table empty. Nothing is filled until Init or one of the Add overloads runs,
        /// so on a freshly built instance Get returns null for every type and both GetList
        /// overloads return empty lists rather than null.
        /// </summary>
        public EventTable()
        {
        }
        /// <summary>
        /// Builds the built-in event table from scratch. Each row's arguments are log type, unit
        /// category, use type, priority, colour, event action, external and display.
        /// </summary>
        public void Init()
        {
            // Must come first. Add refuses a key that is already present, so calling Init again
            // without clearing would silently keep the old entries and their edited settings.
            Clear();
            // logtype,			unitType,		             useType,	           priority, color,					eventAction,exterl, isDisp
            Add(LOG_TYPE.USER, UNIT_TYPE.USER, EVENT_USE_TYPE.USE, 5, Color.White, false, false, true);
            // The login and logout rows sit in the same USER category as the header row above but
            // pass false for display, whereas the USER row passes true. Their names from
            // GetDefaultEventName are empty strings and only their descriptions carry localized
            // text, so m_strName on these entries starts as "" and RefreshLanguage puts it back to
            // "" every time.
            Add(LOG_TYPE.LOG_IN, UNIT_TYPE.USER, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.LOG_OUT, UNIT_TYPE.USER, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            // SYSTEM heads the MGMT_SERVER rows and, like USER, it is the row in its group added
            // with display true. Each row from SYSTEM_START through SYSTEM_MESSAGE_EVENT below
            // passes false for both event action and display, so GetList(UNIT_TYPE.MGMT_SERVER)
            // returns one entry flagged for display and the rest not.
            Add(LOG_TYPE.SYSTEM, UNIT_TYPE.MGMT_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, false, false, true);
            Add(LOG_TYPE.SYSTEM_START, UNIT_TYPE.MGMT_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.SYSTEM_STOP, UNIT_TYPE.MGMT_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            // The five CONFIG rows all get an empty name from GetDefaultEventName, so after Add
            // their only text is the localized description. A name given to one of them through
            // Update lasts only until the next RefreshLanguage, which writes the empty default
            // back.
            Add(LOG_TYPE.CONFIG_ENTER, UNIT_TYPE.MGMT_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.CONFIG_EXIT, UNIT_TYPE.MGMT_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.CONFIG_INITIALIZE, UNIT_TYPE.MGMT_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.CONFIG_IMPORT, UNIT_TYPE.MGMT_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.CONFIG_EXPORT, UNIT_TYPE.MGMT_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            // COMPOSITE_EVENT and SYSTEM_MESSAGE_EVENT also get empty names, and their
            // descriptions are fixed English literals rather than language keys. RefreshLanguage
            // therefore writes the same description text back for these two whatever language is
            // active, and clears any name set by Update.
            Add(LOG_TYPE.COMPOSITE_EVENT, UNIT_TYPE.MGMT_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.SYSTEM_MESSAGE_EVENT, UNIT_TYPE.MGMT_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);

            // DEVICE opens the largest group. Its name uses the same key as SYSTEM and its
            // description is empty, so a DEVICE entry differs from the SYSTEM entry only by its
            // key, its UNIT_TYPE.DEVICE category and which GetList filter returns it.
            Add(LOG_TYPE.DEVICE, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, true);
            Add(LOG_TYPE.CONNECT, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            // DISCONNECT is one of the few device rows added with both event action and display
            // set to true. Its name and description come from different keys, IDS_CMS_DISCONNECTED
            // for the name and IDS_CMS_LOG_DISCONNECT for the description, so the two fields can
            // read differently in the same language.
            Add(LOG_TYPE.DISCONNECT, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, true, false, true);
            Add(LOG_TYPE.TIME_CHANGED, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            // DISK_FULL and DISK_FAIL pass true for event action but false for display. The same
            // flag pair appears further down on FAN_STATUS_FAIL, RECORD_ERROR, POWER_RECOVERY and
            // NETWORK_RECOVERY, so these rows share one flag pattern inside the device group even
            // though their texts differ.
            Add(LOG_TYPE.DISK_FULL, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, true, false, false);
            Add(LOG_TYPE.DISK_FAIL, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, true, false, false);
            // Alpha 220 of 255 gives colours about 86% opaque. For example, FromArgb(220, 255, 90,
            // 90) is a red that lets roughly 14% of the background through.
            Add(LOG_TYPE.RECORD_START, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 255, 90, 90), false, false, false);
            // RECORD_STOP keeps alpha 220 but uses lower values in each channel than RECORD_START,
            // 180, 70, 70 against 255, 90, 90, so it is the darker of the pair. Only Update
            // replaces m_Color once the row has been added.
            Add(LOG_TYPE.RECORD_STOP, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 180, 70, 70), false, false, false);
            // From here most device rows use Color.White, which is fully opaque, and pass false
            // for event action, external and display. When editing one of these rows, the rows
            // worth checking are those whose flags or colour break that pattern, as noted on the
            // lines where they occur.
            Add(LOG_TYPE.BACKUP_START, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.BACKUP_STOP, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            // MEDIA_COVERT, CAMERA_OFF, NO_HDD and BEING_UPDATED all get empty names from
            // GetDefaultEventName, so after Add their m_strName is "" while m_strDescription holds
            // the localized text from the matching key in GetDefaultEventDescription.
            Add(LOG_TYPE.MEDIA_COVERT, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.CAMERA_OFF, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.NO_HDD, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.BEING_UPDATED, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            // The two recording-filtering rows also receive empty names. Their descriptions are
            // assembled from two lookups joined by a space in GetDefaultEventDescription, so each
            // refresh rebuilds the whole phrase from the current language rather than from one
            // stored key.
            Add(LOG_TYPE.RECORDING_FILTERING_START, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.RECORDING_FILTERING_END, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            // FAN_STATUS_FAIL has the opposite text split from the rows above, a localized name
            // but an empty description. FAN_STATUS_RECOVER gets "" for both, so its entry starts
            // with neither name nor description, and only Update can give it text that lasts.
            Add(LOG_TYPE.FAN_STATUS_FAIL, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, true, false, false);
            Add(LOG_TYPE.FAN_STATUS_RECOVER, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.BATTERY_FAIL, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.NETWORK_TRAFFIC_OVERFLOW, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.NETWORK_TRAFFIC_RECOVER, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.OVERWRITE_DECODING, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            // RECORD_ERROR receives an empty name and a description from IDS_CMS_RECORD_ERR.
            // RECORD_FAIL further down uses that same key for its name instead, so the two entries
            // carry the same text but in opposite fields.
            Add(LOG_TYPE.RECORD_ERROR, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, true, false, false);
            Add(LOG_TYPE.SYSTEM_SHUTDOWN, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.REBOOT_MANUALLY, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.REBOOT_UPGRADE, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            // DEVICE_CONNECT_FAIL takes its name from IDS_CMS_MSG_FAIL_CONNECTION, the same key as
            // CAMERA_CONNECT_FAIL's name. The two are told apart in their descriptions, which
            // append the device text or the camera text in parentheses.
            Add(LOG_TYPE.DEVICE_CONNECT_FAIL, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            // POWER_FAIL is added with display true and event action false, while POWER_RECOVERY
            // on the next line has event action true and display false. NETWORK_FAIL and
            // NETWORK_RECOVERY below follow the same event action split, but NETWORK_FAIL passes
            // false for display.
            Add(LOG_TYPE.POWER_FAIL, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, true);
            Add(LOG_TYPE.POWER_RECOVERY, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, true, false, false);
            Add(LOG_TYPE.NETWORK_FAIL, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.NETWORK_RECOVERY, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, true, false, false);
            // SERVER_SERVICE_START through DISK_ERASE all get empty names and localized
            // descriptions. RefreshLanguage therefore sets each of their names back to "" and
            // replaces the description with new-language text only while m_bDefaultDescription is
            // true.
            Add(LOG_TYPE.SERVER_SERVICE_START, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.SERVER_SERVICE_STOP, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.SYSTEM_TIME_CHANGED, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.SYSTEM_RESTART, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.SYSTEM_RESET, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.PROFILE_CHANGED, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.DISK_ADD, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.DISK_ERASE, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            // RECORD_FAIL's description is produced by calling ToString on the enum member rather
            // than by a language key, while its name is localized. After a language switch only
            // its name changes.
            Add(LOG_TYPE.RECORD_FAIL, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.DISK_THROUGHPUT_EXCEEDED, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            // The ARB_FAILED rows take name and description from the same language keys, so each
            // of these entries holds the same text in both fields after Add or a refresh.
            // ARB_FAILED_DEVICE_DISCONNECT is built from two keys, and both switches format it
            // identically.
            Add(LOG_TYPE.ARB_FAILED, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.ARB_FAILED_NO_RESPONSE, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.ARB_FAILED_NO_BACKUP_DATA, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.ARB_FAILED_DISK_FULL, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.ARB_FAILED_NO_SERVICE, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.ARB_FAILED_DEVICE_DISCONNECT, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);

            // Most RAID rows take the same key for name and description. RAID_SETUP_CHANGE is the
            // exception: its name is "" and its description comes from IDS_CMS_RAID_SETUP_CANCEL,
            // so its m_strName stays empty after every refresh.
            Add(LOG_TYPE.RAID_MODE_ENABLE, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.RAID_MODE_DISABLE, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.RAID_SETUP_CHANGE, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.RAID_BUILD_CANCEL, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.RAID_BUILD_FAIL, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.RAID_REBUILD_START, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.RAID_REBUILD_END, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            // RAID_REBUILD_FAIL and RAID_ERROR are the two RAID rows added with event action true.
            // The rest of the group, including RAID_BUILD_FAIL and RAID_DEGRADED, pass false for
            // every flag.
            Add(LOG_TYPE.RAID_REBUILD_FAIL, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, true, false, false);
            Add(LOG_TYPE.RAID_DEGRADED, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.RAID_ERROR, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, true, false, false);

            // Both iSCSI rows use one key for name and description and pass false for every flag,
            // so apart from their key and text they are configured like the plainer device rows
            // above.
            Add(LOG_TYPE.ISCSI_CONNECTED, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.ISCSI_DISCONNECTED, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);

            // ARB_START and ARB_STOP use the ARGB value 220, 121, 131, 223, the value most camera
            // rows below share as well. Their names are two lookups joined by a space, so both
            // entries are rebuilt from two texts on every RefreshLanguage.
            Add(LOG_TYPE.ARB_START, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), false, false, false);
            Add(LOG_TYPE.ARB_STOP, UNIT_TYPE.DEVICE, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), false, false, false);

            // CAMERA heads the camera rows with display true. Its description is empty, so a
            // CAMERA entry keeps m_strDescription as "" unless Update sets text and stores false
            // for the default flag, since otherwise the next RefreshLanguage writes "" back.
            Add(LOG_TYPE.CAMERA, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.White, false, false, true);
            // MOTION_DETECT, AUDIO_DETECTION and VIDEO_LOSS each carry their own ARGB colour and
            // are added with event action and display both true. MOTION_DETECT and VIDEO_LOSS take
            // their name and description from different keys, while AUDIO_DETECTION uses
            // IDS_CMS_AUDIO_DETECT for both.
            Add(LOG_TYPE.MOTION_DETECT, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 116, 200, 233), true, false, true);
            Add(LOG_TYPE.AUDIO_DETECTION, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 56, 225, 255), true, false, true);
            Add(LOG_TYPE.VIDEO_LOSS, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 255, 166, 252), true, false, true);
            // The IV rows from IV_DETECT to IV_FACE_DETECTING share one colour and pass true for
            // event action and display. IV_DISAPPEARING is named from two texts joined by a slash
            // rather than one key, in both switches.
            Add(LOG_TYPE.IV_DETECT, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), true, false, true);
            Add(LOG_TYPE.IV_PASSING, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), true, false, true);
            Add(LOG_TYPE.IV_ENTERING, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), true, false, true);
            Add(LOG_TYPE.IV_EXITING, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), true, false, true);
            Add(LOG_TYPE.IV_DISAPPEARING, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), true, false, true);
            Add(LOG_TYPE.IV_SCENE_CHANGE, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), true, false, true);
            Add(LOG_TYPE.IV_TRACKING, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), true, false, true);
            Add(LOG_TYPE.IV_FACE_DETECTING, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), true, false, true);
            // CAMERA_CONNECT_FAIL and CAMERA_CONNECT pass false for every flag, unlike
            // CAMERA_DISCONNECT two lines down, which passes true for event action and display.
            Add(LOG_TYPE.CAMERA_CONNECT_FAIL, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), false, false, false);
            Add(LOG_TYPE.CAMERA_CONNECT, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), false, false, false);
            Add(LOG_TYPE.CAMERA_DISCONNECT, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), true, false, true);
            // The two VA zone rows get fixed English names from GetDefaultEventName but have no
            // case in GetDefaultEventDescription, so their descriptions fall through to "" when
            // Add runs and again on each refresh while the default flag is true.
            Add(LOG_TYPE.VA_ZONE_DWELLTIME, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), true, false, true);
            Add(LOG_TYPE.VA_ZONE_OCCUPANCY, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), true, false, true);

            // The USER_CAMERA rows are filed under UNIT_TYPE.CAMERA, not UNIT_TYPE.USER, so
            // GetList(UNIT_TYPE.CAMERA) returns them and GetList(UNIT_TYPE.USER) does not. Each
            // uses one key for both name and description and passes false for every flag.
            Add(LOG_TYPE.USER_CAMERA_CAPTURE, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), false, false, false);
            Add(LOG_TYPE.USER_CAMERA_PRINT, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), false, false, false);
            Add(LOG_TYPE.USER_CAMERA_BACKUP_START, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), false, false, false);
            Add(LOG_TYPE.USER_CAMERA_BACKUP_END, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), false, false, false);
            Add(LOG_TYPE.USER_CAMERA_LOCALRECORDING_START, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), false, false, false);
            Add(LOG_TYPE.USER_CAMERA_LOCALRECORDING_END, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), false, false, false);
            Add(LOG_TYPE.USER_CAMERA_PTZ, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), false, false, false);

            // SD card and NAS rows each use the same key for name and description, the shared ARGB
            // colour and false for every flag. Their order here differs from the order of the
            // switch cases, which has no effect because the SortedList orders entries by key.
            Add(LOG_TYPE.NO_SDCARD, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), false, false, false);
            Add(LOG_TYPE.SD_CARD_STORAGE_ERR, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), false, false, false);
            Add(LOG_TYPE.SD_CARD_RECORDING_ERR, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), false, false, false);
            Add(LOG_TYPE.SD_CARD_ADD, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), false, false, false);
            Add(LOG_TYPE.SD_CARD_REMOVE, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), false, false, false);
            Add(LOG_TYPE.SD_CARD_FORMAT, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), false, false, false);
            Add(LOG_TYPE.NAS_FORMAT, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), false, false, false);
            Add(LOG_TYPE.NAS_FAIL, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), false, false, false);
            Add(LOG_TYPE.NAS_FULL, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), false, false, false);
            Add(LOG_TYPE.NAS_CONNECT, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), false, false, false);
            Add(LOG_TYPE.NAS_DISCONNECT, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), false, false, false);
            Add(LOG_TYPE.SDCARD_FULL, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), false, false, false);
            Add(LOG_TYPE.SDCARD_FAIL, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), false, false, false);

            //// VA V200
            Add(LOG_TYPE.DEFOCUSED, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), true, false, true);
            // This group from DEFOCUSED to VEHICLE_TAILGATING gets fixed English names and
            // descriptions instead of language keys, so RefreshLanguage writes the same strings
            // back. STERILE_ZONE has cases in both text methods but no row here, so after Init
            // alone Get(LOG_TYPE.STERILE_ZONE) returns null.
            Add(LOG_TYPE.ASSET_PROTECTION, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), true, false, true);
            Add(LOG_TYPE.CAMERA_TEMPERING, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), true, false, true);
            Add(LOG_TYPE.CROWD_DETECTION, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), true, false, true);
            Add(LOG_TYPE.LOITERING, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), true, false, true);
            Add(LOG_TYPE.OCCUPANCY, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), true, false, true);
            Add(LOG_TYPE.STOPPED_VEHICLE, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), true, false, true);
            Add(LOG_TYPE.SUSPICIOUS_OBJECT, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), true, false, true);
            Add(LOG_TYPE.THERMAL_CAMERA, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), true, false, true);
            Add(LOG_TYPE.VEHICLE_TAILGATING, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), true, false, true);

            // IV_INTRUSION and IV_LOITERING pass event action true but display false, while
            // FOG_DETECTION on the line after them passes display true. The audio rows that follow
            // return to display false.
            Add(LOG_TYPE.IV_INTRUSION, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), true, false, false);
            Add(LOG_TYPE.IV_LOITERING, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), true, false, false);
            Add(LOG_TYPE.FOG_DETECTION, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), true, false, true);
            // The four audio-analytics rows pass event action true and display false. Name and
            // description are built the same way in both switches, the audio-detect text followed
            // by the specific sound text in parentheses, so both fields match.
            Add(LOG_TYPE.AUDIO_ANALYTICS_SCREAM, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), true, false, false);
            Add(LOG_TYPE.AUDIO_ANALYTICS_GUNSHOT, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), true, false, false);
            Add(LOG_TYPE.AUDIO_ANALYTICS_EXPLOSION, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), true, false, false);
            Add(LOG_TYPE.AUDIO_ANALYTICS_GLASSBREACK, UNIT_TYPE.CAMERA, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), true, false, false);

            // SENSOR is filed under UNIT_TYPE.ALARM_IN and added with display true. ALARM_IN below
            // shares its category and its name key IDS_CMS_SENSOR, and differs from it in colour,
            // event action and display.
            Add(LOG_TYPE.SENSOR, UNIT_TYPE.ALARM_IN, EVENT_USE_TYPE.USE, 5, Color.White, false, false, true);
            Add(LOG_TYPE.ALARM_IN, UNIT_TYPE.ALARM_IN, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 253, 183, 125), true, false, false);
            // ALARM_OUT heads the UNIT_TYPE.ALARM_OUT rows. ALARM_OUT_ON and ALARM_OUT_OFF get
            // empty names and localized descriptions, so after a refresh their m_strName is ""
            // whatever Update stored.
            Add(LOG_TYPE.ALARM_OUT, UNIT_TYPE.ALARM_OUT, EVENT_USE_TYPE.USE, 5, Color.White, false, false, true);
            Add(LOG_TYPE.ALARM_OUT_ON, UNIT_TYPE.ALARM_OUT, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.ALARM_OUT_OFF, UNIT_TYPE.ALARM_OUT, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);

            //HA
            Add(LOG_TYPE.HIGH_AVAILABILITY, UNIT_TYPE.HA_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, true, false, true);
            // The HA_SERVER rows all use Color.White and take name and description from one key
            // each. The header row HIGH_AVAILABILITY above is added with event action true as well
            // as display true, unlike most header rows, which pass false for event action.
            Add(LOG_TYPE.HA_SERVICE_START, UNIT_TYPE.HA_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.HA_SERVICE_STOP, UNIT_TYPE.HA_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            // The rows in this block that pass event action true are HA_NO_STANDBY_CLIENT,
            // HA_STANDBY_CLIENT_BROKEN and the succeeded and failed outcomes of failover and
            // failback. The two request rows pass false.
            Add(LOG_TYPE.HA_NO_STANDBY_CLIENT, UNIT_TYPE.HA_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, true, false, false);
            Add(LOG_TYPE.HA_STANDBY_CLIENT_BROKEN, UNIT_TYPE.HA_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, true, false, false);
            Add(LOG_TYPE.HA_FAILOVER_REQUEST, UNIT_TYPE.HA_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.HA_FAILOVER_SUCCEEDED, UNIT_TYPE.HA_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, true, false, false);
            Add(LOG_TYPE.HA_FAILOVER_FAILED, UNIT_TYPE.HA_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, true, false, false);
            Add(LOG_TYPE.HA_FAILBACK_REQUEST, UNIT_TYPE.HA_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.HA_FAILBACK_SUCCEEDED, UNIT_TYPE.HA_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, true, false, false);
            Add(LOG_TYPE.HA_FAILBACK_FAILED, UNIT_TYPE.HA_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, true, false, false);

            // The client enable, disable and recovery rows use keys beginning IDS_HA_ rather than
            // IDS_CMS_, and every one of them, through HA_RECOVERY_FAIL, passes false for all
            // flags.
            Add(LOG_TYPE.HA_ACTIVE_CLIENT_ENABLED, UNIT_TYPE.HA_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.HA_ACTIVE_CLIENT_DISABLED, UNIT_TYPE.HA_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.HA_STANDBY_CLIENT_ENABLED, UNIT_TYPE.HA_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.HA_STANDBY_CLIENT_DISABLED, UNIT_TYPE.HA_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.HA_ACTIVE_CLIENT_RECOVERY_REQUEST, UNIT_TYPE.HA_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.HA_ACTIVE_CLIENT_RECOVERY_SUCCEEDED, UNIT_TYPE.HA_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.HA_ACTIVE_CLIENT_RECOVERY_FAILED_BY_DISCONNECTED, UNIT_TYPE.HA_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.HA_ACTIVE_CLIENT_RECOVERY_FAILED_BY_DISK_FULL, UNIT_TYPE.HA_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.HA_ACTIVE_CLIENT_RECOVERY_FAILED_BY_NO_RESPONSE, UNIT_TYPE.HA_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.HA_ACTIVE_CLIENT_RECOVERY_FAILED_BY_USER_CANCEL, UNIT_TYPE.HA_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.HA_STANDBY_CLIENT_RECOVERY_RESPONSE, UNIT_TYPE.HA_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.HA_STANDBY_CLIENT_RECOVERY_FAILED_BY_DISCONNECCTED, UNIT_TYPE.HA_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.HA_STANDBY_CLIENT_RECOVERY_STOPPED_BY_USER_CANCEL, UNIT_TYPE.HA_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.HA_STANDBY_CLIENT_RECOVERY_FAILED_BY_NOT_EXIST_FILE, UNIT_TYPE.HA_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.HA_NO_SETTING_RESTORE_DISK, UNIT_TYPE.HA_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);
            Add(LOG_TYPE.HA_RECOVERY_FAIL, UNIT_TYPE.HA_SERVER, EVENT_USE_TYPE.USE, 5, Color.White, false, false, false);

            #region ACS
            // ACCESS_CONTROL heads the UNIT_TYPE.ACS rows with event action false. From
            // AC_INPUT_SIGNAL_OCCURED to the end of this region every row passes true for both
            // event action and display.
            Add(LOG_TYPE.ACCESS_CONTROL, UNIT_TYPE.ACS, EVENT_USE_TYPE.USE, 5, Color.White, false, false, true);
            Add(LOG_TYPE.AC_INPUT_SIGNAL_OCCURED, UNIT_TYPE.ACS, EVENT_USE_TYPE.USE, 5, Color.White, true, false, true);
            Add(LOG_TYPE.AC_INPUT_SIGNAL_RELEASED, UNIT_TYPE.ACS, EVENT_USE_TYPE.USE, 5, Color.White, true, false, true);
            Add(LOG_TYPE.AC_SYSTEM_SETUP_MODE, UNIT_TYPE.ACS, EVENT_USE_TYPE.USE, 5, Color.White, true, false, true);
            Add(LOG_TYPE.AC_INPUT_DISCONNECTED, UNIT_TYPE.ACS, EVENT_USE_TYPE.USE, 5, Color.White, true, false, true);
            // Some access-control entries use priority 2 or 1 instead of the 5 used elsewhere.
            // Only Update changes priority afterwards.
            Add(LOG_TYPE.WAC_TAMPERSWITCH_SIGNAL_OCCURED, UNIT_TYPE.ACS, EVENT_USE_TYPE.USE, 2, Color.White, true, false, true);
            // The priority value is stored exactly as passed. Nothing in this class checks its
            // range or sorts by it, since the SortedList orders only by LOG_TYPE.
            Add(LOG_TYPE.WAC_TAMPERSWITCH_SIGNAL_RELEASED, UNIT_TYPE.ACS, EVENT_USE_TYPE.USE, 2, Color.White, true, false, true);
            Add(LOG_TYPE.WAC_TAMPERSWITCH_ALARM_OCCURED, UNIT_TYPE.ACS, EVENT_USE_TYPE.USE, 2, Color.White, true, false, true);
            Add(LOG_TYPE.WAC_TAMPERSWITCH_ALARM_CLEARED, UNIT_TYPE.ACS, EVENT_USE_TYPE.USE, 2, Color.White, true, false, true);
            Add(LOG_TYPE.WAC_FAILURE_SIGNAL_OCCURED, UNIT_TYPE.ACS, EVENT_USE_TYPE.USE, 2, Color.White, true, false, true);
            Add(LOG_TYPE.WAC_FAILURE_SIGNAL_RELEASED, UNIT_TYPE.ACS, EVENT_USE_TYPE.USE, 2, Color.White, true, false, true);
            Add(LOG_TYPE.WAC_FAILURE_ALARM_OCCURED, UNIT_TYPE.ACS, EVENT_USE_TYPE.USE, 2, Color.White, true, false, true);
            Add(LOG_TYPE.WAC_FAILURE_ALARM_CLEARED, UNIT_TYPE.ACS, EVENT_USE_TYPE.USE, 2, Color.White, true, false, true);
            Add(LOG_TYPE.WAC_BATTERY_FAILURE_SIGNAL_OCCURED, UNIT_TYPE.ACS, EVENT_USE_TYPE.USE, 2, Color.White, true, false, true);
            Add(LOG_TYPE.WAC_BATTERY_FAILURE_SIGNAL_RELEASED, UNIT_TYPE.ACS, EVENT_USE_TYPE.USE, 2, Color.White, true, false, true);
            Add(LOG_TYPE.WAC_BATTERY_FAILURE_ALARM_OCCURED, UNIT_TYPE.ACS, EVENT_USE_TYPE.USE, 2, Color.White, true, false, true);
            Add(LOG_TYPE.WAC_BATTERY_FAILURE_ALARM_CLEARED, UNIT_TYPE.ACS, EVENT_USE_TYPE.USE, 2, Color.White, true, false, true);
            Add(LOG_TYPE.WAC_ACESS_CONTROL_DEVICE_CONNECTED, UNIT_TYPE.ACS, EVENT_USE_TYPE.USE, 2, Color.White, true, false, true);
            // WAC_ACESS_CONTROL_DEVICE_DISCONNECTED and WAC_INPUT_POINT_ALARM_CLEARED are the rows
            // added with priority 1, while the connected row just above still uses 2.
            Add(LOG_TYPE.WAC_ACESS_CONTROL_DEVICE_DISCONNECTED, UNIT_TYPE.ACS, EVENT_USE_TYPE.USE, 1, Color.White, true, false, true);
            Add(LOG_TYPE.WAC_INPUT_POINT_ALARM_CLEARED, UNIT_TYPE.ACS, EVENT_USE_TYPE.USE, 1, Color.White, true, false, true);
            #endregion

            #region DOOR
            // AC_DOOR heads the UNIT_TYPE.DOOR rows with event action false and display true.
            // Every other row in this region passes true for both.
            Add(LOG_TYPE.AC_DOOR, UNIT_TYPE.DOOR, EVENT_USE_TYPE.USE, 5, Color.White, false, false, true);
            Add(LOG_TYPE.AC_ACCESS_GRANTED, UNIT_TYPE.DOOR, EVENT_USE_TYPE.USE, 5, Color.White, true, false, true);
            Add(LOG_TYPE.AC_ACCESS_DENIED, UNIT_TYPE.DOOR, EVENT_USE_TYPE.USE, 5, Color.White, true, false, true);
            Add(LOG_TYPE.AC_INVALID_TIME_SCHEDULE, UNIT_TYPE.DOOR, EVENT_USE_TYPE.USE, 5, Color.White, true, false, true);
            Add(LOG_TYPE.AC_ANTIPASS_BACK_ENTRY, UNIT_TYPE.DOOR, EVENT_USE_TYPE.USE, 5, Color.White, true, false, true);
            Add(LOG_TYPE.AC_ANTIPASS_BACK_EXIT, UNIT_TYPE.DOOR, EVENT_USE_TYPE.USE, 5, Color.White, true, false, true);
            Add(LOG_TYPE.AC_INVALID_PASSWORD, UNIT_TYPE.DOOR, EVENT_USE_TYPE.USE, 5, Color.White, true, false, true);
            Add(LOG_TYPE.AC_ACCESS_DOOR_ERROR, UNIT_TYPE.DOOR, EVENT_USE_TYPE.USE, 5, Color.White, true, false, true);
            Add(LOG_TYPE.AC_BIOMETRIC_ERROR, UNIT_TYPE.DOOR, EVENT_USE_TYPE.USE, 5, Color.White, true, false, true);
            Add(LOG_TYPE.AC_DURESS_ALARM, UNIT_TYPE.DOOR, EVENT_USE_TYPE.USE, 5, Color.White, true, false, true);
            Add(LOG_TYPE.AC_ARM, UNIT_TYPE.DOOR, EVENT_USE_TYPE.USE, 5, Color.White, true, false, true);
            Add(LOG_TYPE.AC_DISARM, UNIT_TYPE.DOOR, EVENT_USE_TYPE.USE, 5, Color.White, true, false, true);
            Add(LOG_TYPE.AC_OVERTIME_DOOR_OPENED, UNIT_TYPE.DOOR, EVENT_USE_TYPE.USE, 5, Color.White, true, false, true);
            Add(LOG_TYPE.AC_OVERTIME_DOOR_CLOSED, UNIT_TYPE.DOOR, EVENT_USE_TYPE.USE, 5, Color.White, true, false, true);
            Add(LOG_TYPE.AC_FORCED_DOOR_OPENED, UNIT_TYPE.DOOR, EVENT_USE_TYPE.USE, 5, Color.White, true, false, true);
            Add(LOG_TYPE.AC_2Men_TIME, UNIT_TYPE.DOOR, EVENT_USE_TYPE.USE, 5, Color.White, true, false, true);
            Add(LOG_TYPE.AC_ACCESS_TRIAL_WHILE_ARMED, UNIT_TYPE.DOOR, EVENT_USE_TYPE.USE, 5, Color.White, true, false, true);
            Add(LOG_TYPE.AC_IO_STATUS_CHANGE, UNIT_TYPE.DOOR, EVENT_USE_TYPE.USE, 5, Color.White, true, false, true);
            // The WAC door rows use priority 2, matching the WAC rows of the ACS region, while the
            // AC_ door rows above keep 5.
            Add(LOG_TYPE.WAC_GRANT_ACCESS_EXTENDED, UNIT_TYPE.DOOR, EVENT_USE_TYPE.USE, 2, Color.White, true, false, true);
            Add(LOG_TYPE.WAC_GRANT_ELEVATOR_ACCESS, UNIT_TYPE.DOOR, EVENT_USE_TYPE.USE, 2, Color.White, true, false, true);
            Add(LOG_TYPE.WAC_DENY_ACCESS_UNKNOWN_READER, UNIT_TYPE.DOOR, EVENT_USE_TYPE.USE, 2, Color.White, true, false, true);
            Add(LOG_TYPE.WAC_DENY_ACCESS_CARDORPIN_DELETED, UNIT_TYPE.DOOR, EVENT_USE_TYPE.USE, 2, Color.White, true, false, true);
            Add(LOG_TYPE.WAC_DENY_ACCESS_DOOR_GROUP_OR_SCHEDULE_NOT_CONFIGURED, UNIT_TYPE.DOOR, EVENT_USE_TYPE.USE, 2, Color.White, true, false, true);
            Add(LOG_TYPE.WAC_DENY_ACCESS_CARD_NOT_ACTIVE, UNIT_TYPE.DOOR, EVENT_USE_TYPE.USE, 2, Color.White, true, false, true);
            Add(LOG_TYPE.WAC_ANTIPASSBACK_VIOLATED, UNIT_TYPE.DOOR, EVENT_USE_TYPE.USE, 2, Color.White, true, false, true);
            Add(LOG_TYPE.WAC_REX_SWITCH_SIGNAL_OCCURED, UNIT_TYPE.DOOR, EVENT_USE_TYPE.USE, 2, Color.White, true, false, true);
            Add(LOG_TYPE.WAC_REX_SWITCH_SIGNAL_RELEASED, UNIT_TYPE.DOOR, EVENT_USE_TYPE.USE, 2, Color.White, true, false, true);
            Add(LOG_TYPE.WAC_REX_SWITCH_ALARAM_OCCURED, UNIT_TYPE.DOOR, EVENT_USE_TYPE.USE, 2, Color.White, true, false, true);
            Add(LOG_TYPE.WAC_REX_SWITCH_ALARAM_CLEARED, UNIT_TYPE.DOOR, EVENT_USE_TYPE.USE, 2, Color.White, true, false, true);
            Add(LOG_TYPE.WAC_DOOR_SWITCH_SIGNAL_OCCURED, UNIT_TYPE.DOOR, EVENT_USE_TYPE.USE, 2, Color.White, true, false, true);
            Add(LOG_TYPE.WAC_DOOR_SWITCH_SIGNAL_RELEASED, UNIT_TYPE.DOOR, EVENT_USE_TYPE.USE, 2, Color.White, true, false, true);
            Add(LOG_TYPE.WAC_DOOR_SWITCH_ALARAM_OCCURED, UNIT_TYPE.DOOR, EVENT_USE_TYPE.USE, 2, Color.White, true, false, true);
            Add(LOG_TYPE.WAC_DOOR_SWITCH_ALARAM_CLEARED, UNIT_TYPE.DOOR, EVENT_USE_TYPE.USE, 2, Color.White, true, false, true);
            Add(LOG_TYPE.WAC_DOOR_FORCED_ALARAM_RELEASED, UNIT_TYPE.DOOR, EVENT_USE_TYPE.USE, 2, Color.White, true, false, true);
            #endregion

            #region INTRUSION_DETECTION_SYSTEM
            // INTRUSION_DETECT takes its name from IDS_CMS_ID_SYSTEM and has no case in
            // GetDefaultEventDescription, so its description is "". ID_BURGLARY_ALARM on the next
            // line has localized text in both fields and passes event action true.
            Add(LOG_TYPE.INTRUSION_DETECT, UNIT_TYPE.INTRUSION_DETECTION_SYSTEM, EVENT_USE_TYPE.USE, 5, Color.White, false, false, true);
            Add(LOG_TYPE.ID_BURGLARY_ALARM, UNIT_TYPE.INTRUSION_DETECTION_SYSTEM, EVENT_USE_TYPE.USE, 5, Color.White, true, false, true);
            #endregion


            #region INTERCOM
            //p2p 인터컴 이벤트 추가
            Add(LOG_TYPE.STENTOFON, UNIT_TYPE.INTERCOM, EVENT_USE_TYPE.USE, 5, Color.White, true, false, true);
            // The intercom rows under UNIT_TYPE.INTERCOM, the header row included, all pass true
            // for event action and display. Their names and descriptions are fixed literals that
            // match each other except for the IO status row.
            Add(LOG_TYPE.STNT_STATION_FREE, UNIT_TYPE.INTERCOM, EVENT_USE_TYPE.USE, 5, Color.White, true, false, true);
            Add(LOG_TYPE.STNT_STATION_BUSY, UNIT_TYPE.INTERCOM, EVENT_USE_TYPE.USE, 5, Color.White, true, false, true);
            Add(LOG_TYPE.STNT_CALL_REQUEST, UNIT_TYPE.INTERCOM, EVENT_USE_TYPE.USE, 5, Color.White, true, false, true);
            Add(LOG_TYPE.STNT_CALL_CONNECT, UNIT_TYPE.INTERCOM, EVENT_USE_TYPE.USE, 5, Color.White, true, false, true);
            Add(LOG_TYPE.STNT_CALL_DISCONNECT, UNIT_TYPE.INTERCOM, EVENT_USE_TYPE.USE, 5, Color.White, true, false, true);
            Add(LOG_TYPE.STNT_IO_STATUS_CHANGE, UNIT_TYPE.INTERCOM, EVENT_USE_TYPE.USE, 5, Color.White, true, false, true);

            #endregion
            #region EPOS
            //EPOS 이벤트 추가
            Add(LOG_TYPE.EPOS, UNIT_TYPE.EPOS, EVENT_USE_TYPE.USE, 5, Color.White, false, false, true);
            // EPOS_OCCUR uses the shared ARGB colour and event action true with display false,
            // while the EPOS header uses white, event action false and display true.
            Add(LOG_TYPE.EPOS_OCCUR, UNIT_TYPE.EPOS, EVENT_USE_TYPE.USE, 5, Color.FromArgb(220, 121, 131, 223), true, false, false);

            #endregion

        }
        /// <summary>
        /// Returns the localized default name for an event type. Any type without a case, and the
        /// many cases that return "", yield an empty name. Each call reads the currently active
        /// language, so the result changes after a language switch.
        /// </summary>
        public string GetDefaultEventName(LOG_TYPE nLogType)
        {
            // Each case calls Language.GetInstance() again, so the text always comes from
            // whichever language is current at the moment of the call. Cases are of three kinds: a
            // single key lookup, two lookups joined by string.Format, or a fixed literal that
            // never changes with the language.
            switch (nLogType)
            {
                // USER takes the same key for name and description, so both fields of the USER
                // entry hold the same text.
                case LOG_TYPE.USER: return Language.GetInstance().GetText("IDS_CMS_USER"); // USER
                case LOG_TYPE.LOG_IN: return ""; // IDS_CMS_LOG_LOGIN
                case LOG_TYPE.LOG_OUT: return ""; // IDS_CMS_LOG_LOGOUT
                case LOG_TYPE.SYSTEM: return Language.GetInstance().GetText("IDS_CMS_SYSTEM"); // SYSTEM
                // SYSTEM_START and SYSTEM_STOP use their log keys for the name too, so for these
                // two entries name and description are equal strings.
                case LOG_TYPE.SYSTEM_START: return Language.GetInstance().GetText("IDS_CMS_LOG_SYSTEM_START"); // SYSTEM_START
                case LOG_TYPE.SYSTEM_STOP: return Language.GetInstance().GetText("IDS_CMS_LOG_SYSTEM_STOP"); // SYSTEM_STOP
                case LOG_TYPE.CONFIG_ENTER: return ""; // IDS_CMS_LOG_SYSTEM_ENTER
                case LOG_TYPE.CONFIG_EXIT: return ""; // IDS_CMS_LOG_SYSTEM_LEAVE
                case LOG_TYPE.CONFIG_INITIALIZE: return ""; // IDS_CMS_LOG_SYSTEM_INIT
                case LOG_TYPE.CONFIG_IMPORT: return ""; // IDS_CMS_LOG_SYSTEM_CONFIG_IMPORT
                case LOG_TYPE.CONFIG_EXPORT: return ""; // IDS_CMS_LOG_SYSTEM_CONFIG_EXPORT
                case LOG_TYPE.COMPOSITE_EVENT: return ""; // Composite Event
                case LOG_TYPE.SYSTEM_MESSAGE_EVENT: return ""; // System Message


                // DEVICE takes the same text key as SYSTEM, so both category rows show the same
                // name.
                case LOG_TYPE.DEVICE: return Language.GetInstance().GetText("IDS_CMS_SYSTEM"); // DEVICE
                case LOG_TYPE.CONNECT: return ""; // IDS_CMS_LOG_CONNECT
                case LOG_TYPE.DISCONNECT: return Language.GetInstance().GetText("IDS_CMS_DISCONNECTED"); // IDS_CMS_LOG_DISCONNECT
                case LOG_TYPE.TIME_CHANGED: return ""; // IDS_CMS_LOG_SYSTEM_TIME_CHANGED
                // DISK_FULL and DISK_FAIL take their names from short keys and their descriptions
                // from the IDS_CMS_LOG_ keys, so within one language the two fields can be worded
                // differently.
                case LOG_TYPE.DISK_FULL: return Language.GetInstance().GetText("IDS_CMS_DISK_FULL"); // IDS_CMS_LOG_DISKFULL
                case LOG_TYPE.DISK_FAIL: return Language.GetInstance().GetText("IDS_CMS_DISK_FAIL"); // IDS_CMS_LOG_DISKFAIL
                // RECORD_START and RECORD_STOP use the same key in both switches, so their names
                // and descriptions match.
                case LOG_TYPE.RECORD_START: return Language.GetInstance().GetText("IDS_CMS_LOG_RECORDINGSTART"); // IDS_CMS_LOG_RECORDINGSTART
                case LOG_TYPE.RECORD_STOP: return Language.GetInstance().GetText("IDS_CMS_LOG_RECORDINGEND"); // IDS_CMS_LOG_RECORDINGEND
                case LOG_TYPE.BACKUP_START: return ""; // IDS_CMS_LOG_BACKUPSTART
                case LOG_TYPE.BACKUP_STOP: return ""; // IDS_CMS_LOG_BACKUPEND
                case LOG_TYPE.MEDIA_COVERT: return ""; // IDS_CMS_COVERT
                case LOG_TYPE.CAMERA_OFF: return ""; // IDS_CMS_CAMEAR_OFF
                case LOG_TYPE.NO_HDD: return ""; // IDS_CMS_NO_HDD
                case LOG_TYPE.BEING_UPDATED: return ""; // IDS_CMS_BEING_UPDATE
                case LOG_TYPE.RECORDING_FILTERING_START: return ""; // RECORDING_FILTERING_START
                case LOG_TYPE.RECORDING_FILTERING_END: return ""; // RECORDING_FILTERING_END
                case LOG_TYPE.FAN_STATUS_FAIL: return Language.GetInstance().GetText("IDS_CMS_FAN_FAIL"); // IDS_CMS_FAN_FAIL
                case LOG_TYPE.FAN_STATUS_RECOVER: return ""; // FAN_STATUS_RECOVER
                case LOG_TYPE.BATTERY_FAIL: return ""; // IDS_CMS_BATTERY_FAIL
                case LOG_TYPE.NETWORK_TRAFFIC_OVERFLOW: return ""; // IDS_CMS_NETWORK_TRAFFIC_OVERFLOW
                case LOG_TYPE.NETWORK_TRAFFIC_RECOVER: return ""; // IDS_CMS_NETWORK_TRAFFIC_RECOVERED
                case LOG_TYPE.OVERWRITE_DECODING: return ""; // IDS_CMS_OVERWRITE_DECODING
                case LOG_TYPE.RECORD_ERROR: return ""; // IDS_CMS_SYSTEM_SHUTDOWN
                case LOG_TYPE.SYSTEM_SHUTDOWN: return ""; // IDS_CMS_SYSTEM_SHUTDOWN
                case LOG_TYPE.REBOOT_MANUALLY: return ""; // IDS_CMS_REBOOT_MANUALLY
                case LOG_TYPE.REBOOT_UPGRADE: return ""; // IDS_CMS_REBOOT_UPGRADE
                case LOG_TYPE.DEVICE_CONNECT_FAIL: return Language.GetInstance().GetText("IDS_CMS_MSG_FAIL_CONNECTION"); // IDS_CMS_MSG_FAIL_CONNECTION1
                case LOG_TYPE.POWER_FAIL: return Language.GetInstance().GetText("IDS_CMS_POWER_FAIL"); // IDS_CMS_POWER_FAIL
                case LOG_TYPE.POWER_RECOVERY: return Language.GetInstance().GetText("IDS_CMS_POWER_RECOVER"); // IDS_CMS_POWER_RECOVER
                // The power and network fail and recovery cases use identical keys in both
                // switches, so for these four entries name and description hold the same text.
                case LOG_TYPE.NETWORK_FAIL: return Language.GetInstance().GetText("IDS_CMS_NETWOR_FAIL"); // IDS_CMS_NETWOR_FAIL
                case LOG_TYPE.NETWORK_RECOVERY: return Language.GetInstance().GetText("IDS_CMS_NW_RECOVER"); // IDS_CMS_NW_RECOVER
                case LOG_TYPE.SERVER_SERVICE_START: return ""; // SERVER_SERVICE_START
                case LOG_TYPE.SERVER_SERVICE_STOP: return ""; // SERVER_SERVICE_STOP
                case LOG_TYPE.SYSTEM_TIME_CHANGED: return ""; // IDS_CMS_SYSTEM_TIME_CHANGED
                case LOG_TYPE.SYSTEM_RESTART: return ""; // IDS_CMS_SCHEDULE_SYSTEM_RESTART
                case LOG_TYPE.SYSTEM_RESET: return ""; // IDS_CMS_SYSTEM_RESET
                case LOG_TYPE.PROFILE_CHANGED: return ""; // IDS_CMS_VIDEO_PROFILE_CHANGED_VIDEO_SOURCE
                case LOG_TYPE.DISK_ADD: return ""; // IDS_CMS_ADD_DISK
                case LOG_TYPE.DISK_ERASE: return ""; // IDS_CMS_REMOVE_DISK
                // RECORD_FAIL's name is localized through IDS_CMS_RECORD_ERR even though its
                // description is the enum identifier.
                case LOG_TYPE.RECORD_FAIL: return Language.GetInstance().GetText("IDS_CMS_RECORD_ERR"); // RECORD_FAIL
                // The name key here is IDS_CMS_DISK_THROUGHPUT_EXCEEDED while the description uses
                // IDS_CMS_HA_DISK_THROUGHPUT_EXCEEDED, so changing the text of one key leaves the
                // other field unchanged.
                case LOG_TYPE.DISK_THROUGHPUT_EXCEEDED: return Language.GetInstance().GetText("IDS_CMS_DISK_THROUGHPUT_EXCEEDED");
                case LOG_TYPE.ARB_FAILED: return Language.GetInstance().GetText("IDS_CMS_ARB_FAILED"); // IDS_CMS_ARB_FAILED
                case LOG_TYPE.ARB_FAILED_NO_RESPONSE: return Language.GetInstance().GetText("IDS_CMS_ARB_FAILED_NO_RESPONSE"); // IDS_CMS_ARB_FAILED_NO_RESPONSE
                case LOG_TYPE.ARB_FAILED_NO_BACKUP_DATA: return Language.GetInstance().GetText("IDS_CMS_ARB_FAILED_NO_BACKUP_DATA"); // IDS_CMS_ARB_FAILED_NO_BACKUP_DATA
                case LOG_TYPE.ARB_FAILED_DISK_FULL: return Language.GetInstance().GetText("IDS_CMS_ARB_FAILED_DISK_FULL"); // IDS_CMS_ARB_FAILED_DISK_FULL
                case LOG_TYPE.ARB_FAILED_NO_SERVICE: return Language.GetInstance().GetText("IDS_CMS_ARB_FAILED_NO_SERVICE"); // IDS_CMS_ARB_FAILED_NO_SERVICE
                // Composite names are built as "first(second)". For example, the texts "ARB
                // failed" and "Disconnected" give "ARB failed(Disconnected)".
                case LOG_TYPE.ARB_FAILED_DEVICE_DISCONNECT: return string.Format("{0}({1})", Language.GetInstance().GetText("IDS_CMS_ARB_FAILED"), Language.GetInstance().GetText("IDS_CMS_DISCONNECTED")); // ARB_FAILED(cms_DISCONNECTED)

                // The RAID name cases match the description switch key for key except
                // RAID_SETUP_CHANGE, which returns no name.
                case LOG_TYPE.RAID_MODE_ENABLE: return Language.GetInstance().GetText("IDS_CMS_RAID_MODE_ENABLE");
                case LOG_TYPE.RAID_MODE_DISABLE: return Language.GetInstance().GetText("IDS_CMS_RAID_MODE_DISABLE");
                case LOG_TYPE.RAID_SETUP_CHANGE: return "";
                case LOG_TYPE.RAID_BUILD_CANCEL: return Language.GetInstance().GetText("IDS_CMS_RAID_BUILD_CANCEL");
                case LOG_TYPE.RAID_BUILD_FAIL: return Language.GetInstance().GetText("IDS_CMS_RAID_BUILD_FAIL");
                case LOG_TYPE.RAID_REBUILD_START: return Language.GetInstance().GetText("IDS_CMS_RAID_REBUILD_STRART");
                case LOG_TYPE.RAID_REBUILD_END: return Language.GetInstance().GetText("IDS_CMS_RAID_REBUILD_END");
                case LOG_TYPE.RAID_REBUILD_FAIL: return Language.GetInstance().GetText("IDS_CMS_RAID_REBUILD_FAIL");
                case LOG_TYPE.RAID_DEGRADED: return Language.GetInstance().GetText("IDS_CMS_RAID_DEGRADED");
                case LOG_TYPE.RAID_ERROR: return Language.GetInstance().GetText("IDS_CMS_RAID_ERR");

                case LOG_TYPE.ISCSI_CONNECTED: return Language.GetInstance().GetText("IDS_CMS_ISCSI_CONNECTED");
                case LOG_TYPE.ISCSI_DISCONNECTED: return Language.GetInstance().GetText("IDS_CMS_ISCSI_DISCONNECTED");

                // CAMERA's name comes from IDS_CMS_CAMERA, the same key that CAMERA_CONNECT_FAIL's
                // description appends in parentheses.
                case LOG_TYPE.CAMERA: return Language.GetInstance().GetText("IDS_CMS_CAMERA"); // CAMERA
                case LOG_TYPE.MOTION_DETECT: return Language.GetInstance().GetText("IDS_CMS_MOTION_DETECT"); // IDS_CMS_LOG_MOTION
                case LOG_TYPE.AUDIO_DETECTION: return Language.GetInstance().GetText("IDS_CMS_AUDIO_DETECT"); // IDS_CMS_AUDIO_DETECT
                case LOG_TYPE.VIDEO_LOSS: return Language.GetInstance().GetText("IDS_CMS_VIDEO_LOSS"); // IDS_CMS_LOG_VEIDOLOSS
                // IV_DETECT uses the general IDS_CMS_IV text, while each of the other IV cases
                // looks up its own key.
                case LOG_TYPE.IV_DETECT: return Language.GetInstance().GetText("IDS_CMS_IV"); // IDS_CMS_IV
                case LOG_TYPE.IV_PASSING: return Language.GetInstance().GetText("IDS_CMS_PASSING"); // IDS_CMS_PASSING
                case LOG_TYPE.IV_ENTERING: return Language.GetInstance().GetText("IDS_CMS_ENTERING"); // IDS_CMS_ENTERING
                case LOG_TYPE.IV_EXITING: return Language.GetInstance().GetText("IDS_CMS_EXTING"); // IDS_CMS_EXTING
                // Joins two texts with a slash, as "Appearing/Disappearing".
                case LOG_TYPE.IV_DISAPPEARING: return string.Format("{0}/{1}", Language.GetInstance().GetText("IDS_CMS_APPEARING"), Language.GetInstance().GetText("IDS_CMS_DISAPPEARING"));
                case LOG_TYPE.IV_SCENE_CHANGE: return Language.GetInstance().GetText("IDS_CMS_SCENE_CHANGE"); // IDS_CMS_SCENE_CHANGE
                case LOG_TYPE.IV_TRACKING: return Language.GetInstance().GetText("IDS_CMS_TRACKING"); // IDS_CMS_TRACKING
                case LOG_TYPE.IV_FACE_DETECTING: return Language.GetInstance().GetText("IDS_CMS_FACE_DETECTING");
                // The name lacks the camera suffix that the description adds, so it is the same
                // text as DEVICE_CONNECT_FAIL's name.
                case LOG_TYPE.CAMERA_CONNECT_FAIL: return Language.GetInstance().GetText("IDS_CMS_MSG_FAIL_CONNECTION");
                case LOG_TYPE.CAMERA_CONNECT: return Language.GetInstance().GetText("IDS_CMS_CAMERA_CONNECT");
                case LOG_TYPE.CAMERA_DISCONNECT: return Language.GetInstance().GetText("IDS_CMS_CAMERA_DISCONNECT"); // IDS_CMS_CAMERA_DISCONNECT

                // Joins with a single space, as "Auto recovery backup Start".
                case LOG_TYPE.ARB_START: return string.Format("{0} {1}", Language.GetInstance().GetText("IDS_CMS_AUTO_RECOVERY_BACKUP"), Language.GetInstance().GetText("IDS_CMS_START")); // ARBs_START
                // ARB_STOP takes its second word from STRING_FINISHED, a key without the IDS_CMS_
                // prefix, whereas ARB_START uses IDS_CMS_START. For example "Auto recovery backup"
                // and "Finished" give "Auto recovery backup Finished".
                case LOG_TYPE.ARB_STOP: return string.Format("{0} {1}", Language.GetInstance().GetText("IDS_CMS_AUTO_RECOVERY_BACKUP"), Language.GetInstance().GetText("STRING_FINISHED")); // ARBs_STOP
                // The seven USER_CAMERA cases are single-key lookups repeated unchanged in the
                // description switch, so each of those entries holds one text in both fields.
                case LOG_TYPE.USER_CAMERA_CAPTURE: return Language.GetInstance().GetText("IDS_CMS_CAMERA_SAVE");
                case LOG_TYPE.USER_CAMERA_PRINT: return Language.GetInstance().GetText("IDS_CMS_CAMERA_PRINTLOG");
                case LOG_TYPE.USER_CAMERA_BACKUP_START: return Language.GetInstance().GetText("IDS_CMS_CAMERA_BACKUP_START");
                case LOG_TYPE.USER_CAMERA_BACKUP_END: return Language.GetInstance().GetText("IDS_CMS_CAMERA_BACKUP_END");
                case LOG_TYPE.USER_CAMERA_LOCALRECORDING_START: return Language.GetInstance().GetText("IDS_CMS_LOCAL_RECORDING_START");
                case LOG_TYPE.USER_CAMERA_LOCALRECORDING_END: return Language.GetInstance().GetText("IDS_CMS_LOCAL_RECORDING_END");
                case LOG_TYPE.USER_CAMERA_PTZ: return Language.GetInstance().GetText("IDS_CMS_PTZ_CONTROLLOG");

                case LOG_TYPE.NO_SDCARD: return Language.GetInstance().GetText("IDS_CMS_NO_SDCARD"); // IDS_CMS_NO_SDCARD
                case LOG_TYPE.SD_CARD_STORAGE_ERR: return Language.GetInstance().GetText("IDS_CMS_SD_CARD_STORAGE_ERR"); // IDS_CMS_SD_CARD_STORAGE_ERR
                case LOG_TYPE.SD_CARD_RECORDING_ERR: return Language.GetInstance().GetText("IDS_CMS_SD_CARD_RECORDING_ERR"); // IDS_CMS_SD_CARD_RECORDING_ERR
                case LOG_TYPE.SD_CARD_ADD: return Language.GetInstance().GetText("IDS_CMS_SD_CARD_ADD"); // IDS_CMS_SD_CARD_ADD
                case LOG_TYPE.SD_CARD_REMOVE: return Language.GetInstance().GetText("IDS_CMS_SD_CARD_REMOVE"); // IDS_CMS_SD_CARD_REMOVE
                case LOG_TYPE.SD_CARD_FORMAT: return Language.GetInstance().GetText("IDS_CMS_SD_CARD_FORMAT"); // IDS_CMS_SD_CARD_FORMAT
                // The NAS cases look up keys beginning IDS_CMS_SD_NAS_, and the description switch
                // uses the same keys, so renaming any of them means changing both switches.
                case LOG_TYPE.NAS_FORMAT: return Language.GetInstance().GetText("IDS_CMS_SD_NAS_FORMAT"); // IDS_CMS_SD_NAS_FORMAT
                case LOG_TYPE.NAS_FAIL: return Language.GetInstance().GetText("IDS_CMS_SD_NAS_FAIL"); // IDS_CMS_SD_NAS_FAIL
                case LOG_TYPE.NAS_FULL: return Language.GetInstance().GetText("IDS_CMS_SD_NAS_FULL"); // IDS_CMS_SD_NAS_FULL
                case LOG_TYPE.NAS_CONNECT: return Language.GetInstance().GetText("IDS_CMS_SD_NAS_CONNECT"); // IDS_CMS_SD_NAS_CONNECT
                case LOG_TYPE.NAS_DISCONNECT: return Language.GetInstance().GetText("IDS_CMS_SD_NAS_DISCONNECT"); // IDS_CMS_SD_NAS_DISCONNECT
                case LOG_TYPE.SDCARD_FAIL: return Language.GetInstance().GetText("IDS_CMS_SDCARD_FAIL"); // IDS_CMS_SDCARD_FAIL
                case LOG_TYPE.SDCARD_FULL: return Language.GetInstance().GetText("IDS_CMS_SDCARD_FULL"); // IDS_CMS_SDCARD_FULL

                // These names are fixed English literals and do not change with the language.
                case LOG_TYPE.DEFOCUSED: return "DeFocused";
                case LOG_TYPE.ASSET_PROTECTION: return "Asset Protection";
                case LOG_TYPE.CAMERA_TEMPERING: return "Camera Tempering";
                case LOG_TYPE.CROWD_DETECTION: return "Crowd Detection";
                case LOG_TYPE.LOITERING: return "Loitering";
                case LOG_TYPE.OCCUPANCY: return "Occupancy";
                // STERILE_ZONE has a name here, but Init does not add it, so this text reaches the
                // table only when the type is added through one of the Add overloads.
                case LOG_TYPE.STERILE_ZONE: return "Sterile Zone";
                case LOG_TYPE.STOPPED_VEHICLE: return "Stopped Vehicle";
                case LOG_TYPE.SUSPICIOUS_OBJECT: return "Suspicious Object";
                case LOG_TYPE.THERMAL_CAMERA: return "Thermal Camera";
                case LOG_TYPE.VEHICLE_TAILGATING: return "Vehicle Tailgating";
                // IV_INTRUSION and IV_LOITERING are localized, unlike the LOITERING literal above.
                // The two loitering types are separate keys in the table with their own texts.
                case LOG_TYPE.IV_INTRUSION: return Language.GetInstance().GetText("IDS_CMS_INTRUSION"); // IDS_CMS_INTRUSION
                case LOG_TYPE.IV_LOITERING: return Language.GetInstance().GetText("IDS_CMS_LOITERING"); // IDS_CMS_LOITERING
                case LOG_TYPE.FOG_DETECTION: // fog
                    return Language.GetInstance().GetText("IDS_CMS_FOG_DETECTION");
                // Produces "<audio-detect text>(<scream text>)" with no space before the
                // parenthesis. For example "Audio detection" and "Scream" give "Audio
                // detection(Scream)". The three audio cases below follow the same pattern with
                // their own second key.
                case LOG_TYPE.AUDIO_ANALYTICS_SCREAM: return string.Format("{0}({1})", Language.GetInstance().GetText("IDS_CMS_AUDIO_DETECT"), Language.GetInstance().GetText("IDS_CMS_SCREAM"));
                case LOG_TYPE.AUDIO_ANALYTICS_GUNSHOT: return string.Format("{0}({1})", Language.GetInstance().GetText("IDS_CMS_AUDIO_DETECT"), Language.GetInstance().GetText("IDS_CMS_GUNSHOT"));
                case LOG_TYPE.AUDIO_ANALYTICS_EXPLOSION: return string.Format("{0}({1})", Language.GetInstance().GetText("IDS_CMS_AUDIO_DETECT"), Language.GetInstance().GetText("IDS_CMS_EXPLOSION"));
                case LOG_TYPE.AUDIO_ANALYTICS_GLASSBREACK: return string.Format("{0}({1})", Language.GetInstance().GetText("IDS_CMS_AUDIO_DETECT"), Language.GetInstance().GetText("IDS_CMS_GLASSBREAK"));
                // SENSOR and ALARM_IN both return the IDS_CMS_SENSOR text, so the header row and
                // the ALARM_IN row carry the same name, here and in the description switch.
                case LOG_TYPE.SENSOR: return Language.GetInstance().GetText("IDS_CMS_SENSOR"); // SENSOR
                case LOG_TYPE.ALARM_IN: return Language.GetInstance().GetText("IDS_CMS_SENSOR"); // IDS_CMS_SENSOR_IN
                case LOG_TYPE.ALARM_OUT: return Language.GetInstance().GetText("IDS_CMS_ALARM_OUT"); // IDS_CMS_ALARM_OUT
                case LOG_TYPE.ALARM_OUT_ON: return ""; // IDS_CMS_ALARM_OUT_ON
                case LOG_TYPE.ALARM_OUT_OFF: return ""; // IDS_CMS_ALARM_OUT_OFF
                case LOG_TYPE.HIGH_AVAILABILITY: return Language.GetInstance().GetText("IDS_CMS_HA"); // IDS_CMS_HA

                case LOG_TYPE.HA_SERVICE_START: return Language.GetInstance().GetText("IDS_CMS_HASERVICE_START"); // IDS_CMS_HASERVICE_START
                case LOG_TYPE.HA_SERVICE_STOP: return Language.GetInstance().GetText("IDS_CMS_HASERVICE_STOP"); // IDS_CMS_HASERVICE_STOP
                case LOG_TYPE.HA_NO_STANDBY_CLIENT: return Language.GetInstance().GetText("IDS_CMS_NO_STANDBY_CLIENT"); // IDS_CMS_NO_STANDBY_CLIENT
                case LOG_TYPE.HA_STANDBY_CLIENT_BROKEN: return Language.GetInstance().GetText("IDS_CMS_STANDBY_CLEINT_BROKEN"); // IDS_CMS_STANDBY_CLEINT_BROKEN
                case LOG_TYPE.HA_FAILOVER_REQUEST: return Language.GetInstance().GetText("IDS_CMS_FAILOVER_REQEUST"); // IDS_CMS_FAILOVER_REQEUST
                case LOG_TYPE.HA_FAILOVER_SUCCEEDED: return Language.GetInstance().GetText("IDS_CMS_FAILOVER_SUCCEEDED"); // IDS_CMS_FAILOVER_SUCCEEDED
                case LOG_TYPE.HA_FAILOVER_FAILED: return Language.GetInstance().GetText("IDS_CMS_FAILOVER_FAILED"); // IDS_CMS_FAILOVER_FAILED
                case LOG_TYPE.HA_FAILBACK_REQUEST: return Language.GetInstance().GetText("IDS_CMS_FAILBACK_REQEUST"); // IDS_CMS_FAILBACK_REQEUST
                case LOG_TYPE.HA_FAILBACK_SUCCEEDED: return Language.GetInstance().GetText("IDS_CMS_FAILBACK_SUCCEEDED"); // IDS_CMS_FAILBACK_SUCCEEDED
                case LOG_TYPE.HA_FAILBACK_FAILED: return Language.GetInstance().GetText("IDS_CMS_FAILBACK_FAILED"); // IDS_CMS_FAILBACK_FAILED

                case LOG_TYPE.HA_ACTIVE_CLIENT_ENABLED: return Language.GetInstance().GetText("IDS_HA_ACTIVE_CLIENT_ENABLED");
                case LOG_TYPE.HA_ACTIVE_CLIENT_DISABLED: return Language.GetInstance().GetText("IDS_HA_ACTIVE_CLIENT_DISABLED");
                case LOG_TYPE.HA_STANDBY_CLIENT_ENABLED: return Language.GetInstance().GetText("IDS_HA_STANDBY_CLIENT_ENABLED");
                case LOG_TYPE.HA_STANDBY_CLIENT_DISABLED: return Language.GetInstance().GetText("IDS_HA_STANDBY_CLIENT_DISABLED");
                case LOG_TYPE.HA_ACTIVE_CLIENT_RECOVERY_REQUEST: return Language.GetInstance().GetText("IDS_HA_ACTIVE_CLIENT_RECOVERY_REQUEST");
                case LOG_TYPE.HA_ACTIVE_CLIENT_RECOVERY_SUCCEEDED: return Language.GetInstance().GetText("IDS_HA_ACTIVE_CLIENT_RECOVERY_SUCCEEDED");
                case LOG_TYPE.HA_ACTIVE_CLIENT_RECOVERY_FAILED_BY_DISCONNECTED: return Language.GetInstance().GetText("IDS_HA_ACTIVE_CLIENT_RECOVERY_FAILED_BY_DISCONNECTED");
                case LOG_TYPE.HA_ACTIVE_CLIENT_RECOVERY_FAILED_BY_DISK_FULL: return Language.GetInstance().GetText("IDS_HA_ACTIVE_CLIENT_RECOVERY_FAILED_BY_DISK_FULL");
                case LOG_TYPE.HA_ACTIVE_CLIENT_RECOVERY_FAILED_BY_NO_RESPONSE: return Language.GetInstance().GetText("IDS_HA_ACTIVE_CLIENT_RECOVERY_FAILED_BY_NO_RESPONSE");
                case LOG_TYPE.HA_ACTIVE_CLIENT_RECOVERY_FAILED_BY_USER_CANCEL: return Language.GetInstance().GetText("IDS_HA_ACTIVE_CLIENT_RECOVERY_FAILED_BY_USER_CANCEL");
                case LOG_TYPE.HA_STANDBY_CLIENT_RECOVERY_RESPONSE: return Language.GetInstance().GetText("IDS_HA_STANDBY_CLIENT_RECOVERY_RESPONSE");
                case LOG_TYPE.HA_STANDBY_CLIENT_RECOVERY_FAILED_BY_DISCONNECCTED: return Language.GetInstance().GetText("IDS_HA_STANDBY_CLIENT_RECOVERY_FAILED_BY_DISCONNECCTED");
                case LOG_TYPE.HA_STANDBY_CLIENT_RECOVERY_STOPPED_BY_USER_CANCEL: return Language.GetInstance().GetText("IDS_HA_STANDBY_CLIENT_RECOVERY_STOPPED_BY_USER_CANCEL");
                case LOG_TYPE.HA_STANDBY_CLIENT_RECOVERY_FAILED_BY_NOT_EXIST_FILE: return Language.GetInstance().GetText("IDS_HA_STANDBY_CLIENT_RECOVERY_FAILED_BY_NOT_EXIST_FILE");
                case LOG_TYPE.HA_NO_SETTING_RESTORE_DISK: return Language.GetInstance().GetText("IDS_HA_NO_SETTING_RESTORE_DISK");
                case LOG_TYPE.HA_RECOVERY_FAIL: return Language.GetInstance().GetText("IDS_HA_RECOVERY_FAIL");
                // The key strings are written independently of the enum names.
                // WAC_TAMPERSWITCH_SIGNAL_OCCURED looks up a key ending in OCCURRED, so renaming
                // an enum member never changes which text is fetched.
                case LOG_TYPE.WAC_TAMPERSWITCH_SIGNAL_OCCURED: return Language.GetInstance().GetText("IDS_CMS_WAC_TAMPERSWITCH_SIGNAL_OCCURRED");
                case LOG_TYPE.WAC_TAMPERSWITCH_SIGNAL_RELEASED: return Language.GetInstance().GetText("IDS_CMS_WAC_TAMPERSWITCH_SIGNAL_RELEASED");
                case LOG_TYPE.WAC_TAMPERSWITCH_ALARM_OCCURED: return Language.GetInstance().GetText("IDS_CMS_WAC_TAMPERSWITCH_ALARM_OCCURRED");
                case LOG_TYPE.WAC_TAMPERSWITCH_ALARM_CLEARED: return Language.GetInstance().GetText("IDS_CMS_WAC_TAMPERSWITCH_ALARM_CLEARED");
                case LOG_TYPE.WAC_FAILURE_SIGNAL_OCCURED: return Language.GetInstance().GetText("IDS_CMS_WAC_FAILURE_SIGNAL_OCCURRED");
                case LOG_TYPE.WAC_FAILURE_SIGNAL_RELEASED: return Language.GetInstance().GetText("IDS_CMS_WAC_FAILURE_SIGNAL_RELEASED");
                case LOG_TYPE.WAC_FAILURE_ALARM_OCCURED: return Language.GetInstance().GetText("IDS_CMS_WAC_FAILURE_ALARM_OCCURRED");
                case LOG_TYPE.WAC_FAILURE_ALARM_CLEARED: return Language.GetInstance().GetText("IDS_CMS_WAC_FAILURE_ALARM_CLEARED");
                case LOG_TYPE.WAC_BATTERY_FAILURE_SIGNAL_OCCURED: return Language.GetInstance().GetText("IDS_CMS_WAC_BATTERY_FAILURE_SIGNAL_OCCURRED");
                case LOG_TYPE.WAC_BATTERY_FAILURE_SIGNAL_RELEASED: return Language.GetInstance().GetText("IDS_CMS_WAC_BATTERY_FAILURE_SIGNAL_RELEASED");
                case LOG_TYPE.WAC_BATTERY_FAILURE_ALARM_OCCURED: return Language.GetInstance().GetText("IDS_CMS_WAC_BATTERY_FAILURE_ALARM_OCCURRED");
                case LOG_TYPE.WAC_BATTERY_FAILURE_ALARM_CLEARED: return Language.GetInstance().GetText("IDS_CMS_WAC_BATTERY_FAILURE_ALARM_CLEARED");
                case LOG_TYPE.WAC_ACESS_CONTROL_DEVICE_CONNECTED: return Language.GetInstance().GetText("IDS_CMS_WAC_ACESS_CONTROL_DEVICE_CONNECTED");
                case LOG_TYPE.WAC_ACESS_CONTROL_DEVICE_DISCONNECTED: return Language.GetInstance().GetText("IDS_CMS_WAC_ACESS_CONTROL_DEVICE_DISCONNECTED");
                case LOG_TYPE.WAC_INPUT_POINT_ALARM_CLEARED: return Language.GetInstance().GetText("IDS_CMS_WAC_INPUT_POINT_ALARM_CLEARED");
                // ACCESS_CONTROL and the AC_ cases each use one key, and the description switch
                // repeats those keys, so these entries hold the same text in name and description.
                case LOG_TYPE.ACCESS_CONTROL: return Language.GetInstance().GetText("IDS_CMS_ACCESS_CONTROL");
                case LOG_TYPE.AC_INPUT_SIGNAL_OCCURED: return Language.GetInstance().GetText("IDS_CMS_INPUT_SIGNAL_OCCURED");
                case LOG_TYPE.AC_INPUT_SIGNAL_RELEASED: return Language.GetInstance().GetText("IDS_CMS_INPUT_SIGNAL_RELEASED");
                case LOG_TYPE.AC_SYSTEM_SETUP_MODE: return Language.GetInstance().GetText("IDS_CMS_SYSTEM_SETUP_MODE");
                case LOG_TYPE.AC_INPUT_DISCONNECTED: return Language.GetInstance().GetText("IDS_CMS_INPUT_DISCONNECT");
                case LOG_TYPE.AC_ACCESS_GRANTED: return Language.GetInstance().GetText("IDS_CMS_ACCESS_GRANTED");
                case LOG_TYPE.AC_ACCESS_DENIED: return Language.GetInstance().GetText("IDS_CMS_ACCESS_DENIED");
                case LOG_TYPE.AC_INVALID_TIME_SCHEDULE: return Language.GetInstance().GetText("IDS_CMS_INVALID_TIME_SHCEDULE");
                case LOG_TYPE.AC_ANTIPASS_BACK_ENTRY: return Language.GetInstance().GetText("IDS_CMS_ANTIPASSBACK_ENTRY");
                case LOG_TYPE.AC_ANTIPASS_BACK_EXIT: return Language.GetInstance().GetText("IDS_CMS_ANTIPASSBACK_EXIT");
                case LOG_TYPE.AC_INVALID_PASSWORD: return Language.GetInstance().GetText("IDS_CMS_INVALID_PASSWORD");
                case LOG_TYPE.AC_ACCESS_DOOR_ERROR: return Language.GetInstance().GetText("IDS_CMS_ACCESS_DOOR_ERROR");
                case LOG_TYPE.AC_BIOMETRIC_ERROR: return Language.GetInstance().GetText("IDS_CMS_BIO_ERROR");
                case LOG_TYPE.AC_DURESS_ALARM: return Language.GetInstance().GetText("IDS_CMS_DURESS_ALARM");
                case LOG_TYPE.AC_ARM: return Language.GetInstance().GetText("IDS_CMS_ACCESS_ARM");
                case LOG_TYPE.AC_DISARM: return Language.GetInstance().GetText("IDS_CMS_ACCESS_DISARM");
                case LOG_TYPE.AC_OVERTIME_DOOR_OPENED: return Language.GetInstance().GetText("IDS_CMS_OVERTIME_DOOR_OPENED");
                case LOG_TYPE.AC_OVERTIME_DOOR_CLOSED: return Language.GetInstance().GetText("IDS_CMS_OVERTIME_DOOR_CLOSED");
                case LOG_TYPE.AC_FORCED_DOOR_OPENED: return Language.GetInstance().GetText("IDS_CMS_FORCED_DOOR_OPENED");
                // AC_2Men_TIME maps to IDS_CMS_2MEN_TIMEOUT. The member and the key are spelled
                // differently, so a search for one will not find the other.
                case LOG_TYPE.AC_2Men_TIME: return Language.GetInstance().GetText("IDS_CMS_2MEN_TIMEOUT");
                case LOG_TYPE.AC_ACCESS_TRIAL_WHILE_ARMED: return Language.GetInstance().GetText("IDS_CMS_ACCESS_TRIAL_WHILE_ARMED");
                case LOG_TYPE.AC_IO_STATUS_CHANGE: return Language.GetInstance().GetText("IDS_CMS_AC_IO_STATUS_CHANGE");
                // AC_DOOR has a name but no case in GetDefaultEventDescription, so its description
                // starts as "" and returns to "" on each refresh while the default flag is true.
                case LOG_TYPE.AC_DOOR: return Language.GetInstance().GetText("IDS_CMS_DOOR");
                case LOG_TYPE.ID_BURGLARY_ALARM: return Language.GetInstance().GetText("IDS_CMS_BURGLARY_ALARM");
                case LOG_TYPE.INTRUSION_DETECT: return Language.GetInstance().GetText("IDS_CMS_ID_SYSTEM");
                // The WAC door cases use exactly the keys the description switch uses, so each of
                // those entries holds one text in both fields.
                case LOG_TYPE.WAC_GRANT_ACCESS_EXTENDED: return Language.GetInstance().GetText("IDS_CMS_WAC_GRANT_ACCESS_EXTENDED");
                case LOG_TYPE.WAC_GRANT_ELEVATOR_ACCESS: return Language.GetInstance().GetText("IDS_CMS_WAC_GRANT_ELEVATOR_ACCESS");
                case LOG_TYPE.WAC_DENY_ACCESS_UNKNOWN_READER: return Language.GetInstance().GetText("IDS_CMS_WAC_DENY_ACCESS_UNKNOWN_READER");
                case LOG_TYPE.WAC_DENY_ACCESS_CARDORPIN_DELETED: return Language.GetInstance().GetText("IDS_CMS_WAC_DENY_ACCESS_CARDORPIN_DELETED");
                case LOG_TYPE.WAC_DENY_ACCESS_DOOR_GROUP_OR_SCHEDULE_NOT_CONFIGURED: return Language.GetInstance().GetText("IDS_CMS_WAC_DENY_ACCESS_DOOR_GROUP_OR_SCHEDULE_NOT_CONFIGURED");
                case LOG_TYPE.WAC_DENY_ACCESS_CARD_NOT_ACTIVE: return Language.GetInstance().GetText("IDS_CMS_WAC_DENY_ACCESS_CARD_NOT_ACTIVE");
                case LOG_TYPE.WAC_ANTIPASSBACK_VIOLATED: return Language.GetInstance().GetText("IDS_CMS_WAC_ANTIPASSBACK_VIOLATED");
                case LOG_TYPE.WAC_REX_SWITCH_SIGNAL_OCCURED: return Language.GetInstance().GetText("IDS_CMS_WAC_REX_SWITCH_SIGNAL_OCCURED");
                case LOG_TYPE.WAC_REX_SWITCH_SIGNAL_RELEASED: return Language.GetInstance().GetText("IDS_CMS_WAC_REX_SWITCH_SIGNAL_RELEASED");
                case LOG_TYPE.WAC_REX_SWITCH_ALARAM_OCCURED: return Language.GetInstance().GetText("IDS_CMS_WAC_REX_SWITCH_ALARAM_OCCURED");
                case LOG_TYPE.WAC_REX_SWITCH_ALARAM_CLEARED: return Language.GetInstance().GetText("IDS_CMS_WAC_REX_SWITCH_ALARAM_CLEARED");
                case LOG_TYPE.WAC_DOOR_SWITCH_SIGNAL_OCCURED: return Language.GetInstance().GetText("IDS_CMS_WAC_DOOR_SWITCH_SIGNAL_OCCURED");
                case LOG_TYPE.WAC_DOOR_SWITCH_SIGNAL_RELEASED: return Language.GetInstance().GetText("IDS_CMS_WAC_DOOR_SWITCH_SIGNAL_RELEASED");
                case LOG_TYPE.WAC_DOOR_SWITCH_ALARAM_OCCURED: return Language.GetInstance().GetText("IDS_CMS_WAC_DOOR_SWITCH_ALARAM_OCCURED");
                case LOG_TYPE.WAC_DOOR_SWITCH_ALARAM_CLEARED: return Language.GetInstance().GetText("IDS_CMS_WAC_DOOR_SWITCH_ALARAM_CLEARED");
                case LOG_TYPE.WAC_DOOR_FORCED_ALARAM_RELEASED: return Language.GetInstance().GetText("IDS_CMS_WAC_DOOR_FORCED_ALARAM_RELEASED");
                // The intercom names are fixed English literals, identical in every language.
                case LOG_TYPE.STENTOFON: return "INTERCOM"; //12.05.06
                // These cases return the same literal in every language. The description switch
                // repeats each literal except for the IO status case.
                case LOG_TYPE.STNT_STATION_FREE: return "INTERCOM FREE"; //12.05.06
                case LOG_TYPE.STNT_STATION_BUSY: return "INTERCOM BUSY"; //12.05.06
                case LOG_TYPE.STNT_CALL_REQUEST: return "INTERCOM CALL REQUEST"; //12.05.06
                case LOG_TYPE.STNT_CALL_CONNECT: return "INTERCOM CONNECT"; //12.05.06
                case LOG_TYPE.STNT_CALL_DISCONNECT: return "INTERCOM DISCONNECT"; //12.05.06
                case LOG_TYPE.STNT_IO_STATUS_CHANGE: return "INTERCOM STATUS CHANGE"; //12.05.06
                // These two literals are the only text the VA zone entries receive from this
                // class, since the description switch falls through to "" for them.
                case LOG_TYPE.VA_ZONE_DWELLTIME: return "VA Dwell Time"; // VA V300
                case LOG_TYPE.VA_ZONE_OCCUPANCY: return "VA Occupancy"; // VA V300

                // EPOS and EPOS_OCCUR share one name and differ only in their default description.
                case LOG_TYPE.EPOS: return "EPOS";
                case LOG_TYPE.EPOS_OCCUR: return "EPOS";
            }
            // Reached by any LOG_TYPE without a case. The eight-argument Add still stores such an
            // entry, just with an empty name.
            return "";
        }

        /// <summary>
        /// Returns the default description for an event type. It is used only when the entry's
        /// default-description flag is set, and unmatched types yield "". Several types have a
        /// description here even though their name above is empty.
        /// </summary>
        public string GetDefaultEventDescription(LOG_TYPE nLogType)
        {
            // The description switch follows the name switch but fills many cases the name switch
            // leaves empty, such as LOG_IN, the CONFIG types and several device status types. The
            // eight-argument Add stores its result on every call, and RefreshLanguage stores it
            // only while the flag is true.
            switch (nLogType)
            {
                case LOG_TYPE.USER: return Language.GetInstance().GetText("IDS_CMS_USER"); // USER
                case LOG_TYPE.LOG_IN: return Language.GetInstance().GetText("IDS_CMS_LOG_LOGIN"); // IDS_CMS_LOG_LOGIN
                case LOG_TYPE.LOG_OUT: return Language.GetInstance().GetText("IDS_CMS_LOG_LOGOUT"); // cms_LOG_LOGOUT
                case LOG_TYPE.SYSTEM: return Language.GetInstance().GetText("IDS_CMS_SYSTEM"); // SYSTEM
                case LOG_TYPE.SYSTEM_START: return Language.GetInstance().GetText("IDS_CMS_LOG_SYSTEM_START"); // IDS_CMS_LOG_SYSTEM_START
                case LOG_TYPE.SYSTEM_STOP: return Language.GetInstance().GetText("IDS_CMS_LOG_SYSTEM_STOP"); // IDS_CMS_LOG_SYSTEM_STOP
                case LOG_TYPE.CONFIG_ENTER: return Language.GetInstance().GetText("IDS_CMS_LOG_SYSTEM_ENTER"); // IDS_CMS_LOG_SYSTEM_ENTER
                case LOG_TYPE.CONFIG_EXIT: return Language.GetInstance().GetText("IDS_CMS_LOG_SYSTEM_LEAVE"); // IDS_CMS_LOG_SYSTEM_LEAVE
                case LOG_TYPE.CONFIG_INITIALIZE: return Language.GetInstance().GetText("IDS_CMS_LOG_SYTEM_INIT"); // IDS_CMS_LOG_SYSTEM_INIT
                case LOG_TYPE.CONFIG_IMPORT: return Language.GetInstance().GetText("IDS_CMS_LOG_SYSTEM_CONFIG_IMPORT"); // IDS_CMS_LOG_SYSTEM_CONFIG_IMPORT
                case LOG_TYPE.CONFIG_EXPORT: return Language.GetInstance().GetText("IDS_CMS_LOG_SYSTEM_CONFIG_EXPORT"); // IDS_CMS_LOG_SYSTEM_CONFIG_EXPORT
                case LOG_TYPE.COMPOSITE_EVENT: return "Composite Event"; // Composite Event
                case LOG_TYPE.SYSTEM_MESSAGE_EVENT: return "System Message"; // System Message

                // The DEVICE and CAMERA category rows have no description.
                case LOG_TYPE.DEVICE: return ""; // DEVICE
                case LOG_TYPE.CONNECT: return Language.GetInstance().GetText("IDS_CMS_LOG_CONNECT"); // IDS_CMS_LOG_CONNECT
                case LOG_TYPE.DISCONNECT: return Language.GetInstance().GetText("IDS_CMS_LOG_DISCONNECT"); // IDS_CMS_LOG_DISCONNECT
                // TIME_CHANGED returns "" in both switches, so its entry has no text of its own.
                // SYSTEM_TIME_CHANGED further down is the type with a localized description.
                case LOG_TYPE.TIME_CHANGED: return ""; // IDS_CMS_LOG_SYSTEM_TIME_CHANGED
                case LOG_TYPE.DISK_FULL: return Language.GetInstance().GetText("IDS_CMS_LOG_DISKFULL"); // IDS_CMS_LOG_DISKFULL
                case LOG_TYPE.DISK_FAIL: return Language.GetInstance().GetText("IDS_CMS_LOG_DISKFAIL"); // IDS_CMS_LOG_DISKFAIL
                case LOG_TYPE.RECORD_START: return Language.GetInstance().GetText("IDS_CMS_LOG_RECORDINGSTART"); // IDS_CMS_LOG_RECORDINGSTART
                case LOG_TYPE.RECORD_STOP: return Language.GetInstance().GetText("IDS_CMS_LOG_RECORDINGEND"); // IDS_CMS_LOG_RECORDINGEND
                case LOG_TYPE.BACKUP_START: return Language.GetInstance().GetText("IDS_CMS_LOG_BACKUPSTART"); // IDS_CMS_LOG_BACKUPSTART
                case LOG_TYPE.BACKUP_STOP: return Language.GetInstance().GetText("IDS_CMS_LOG_BACKUPEND"); // IDS_CMS_LOG_BACKUPEND
                case LOG_TYPE.MEDIA_COVERT: return Language.GetInstance().GetText("IDS_CMS_COVERT"); // IDS_CMS_COVERT
                case LOG_TYPE.CAMERA_OFF: return Language.GetInstance().GetText("IDS_CMS_CAMEAR_OFF"); // IDS_CMS_CAMEAR_OFF
                case LOG_TYPE.NO_HDD: return Language.GetInstance().GetText("IDS_CMS_NO_HDD"); // IDS_CMS_NO_HDD
                case LOG_TYPE.BEING_UPDATED: return Language.GetInstance().GetText("IDS_CMS_BEING_UPDATE"); // IDS_CMS_BEING_UPDATE
                // Built as "<filtering text> <start text>" with one space between, so the word
                // order is the same in every language.
                case LOG_TYPE.RECORDING_FILTERING_START: return string.Format("{0} {1}", Language.GetInstance().GetText("IDS_CMS_RECORD_FILTERING"), Language.GetInstance().GetText("IDS_CMS_START")); // RECORDING_FILTERING_START
                // RECORDING_FILTERING_END uses IDS_CMS_STOP where the start case uses
                // IDS_CMS_START. For example "Record filtering" and "Stop" give "Record filtering
                // Stop".
                case LOG_TYPE.RECORDING_FILTERING_END: return string.Format("{0} {1}", Language.GetInstance().GetText("IDS_CMS_RECORD_FILTERING"), Language.GetInstance().GetText("IDS_CMS_STOP")); // RECORDING_FILTERING_END
                case LOG_TYPE.FAN_STATUS_FAIL: return ""; // IDS_CMS_FAN_FAIL
                case LOG_TYPE.FAN_STATUS_RECOVER: return ""; // FAN_STATUS_RECOVER
                case LOG_TYPE.BATTERY_FAIL: return Language.GetInstance().GetText("IDS_CMS_BATTERY_FAIL"); // IDS_CMS_BATTERY_FAIL
                case LOG_TYPE.NETWORK_TRAFFIC_OVERFLOW: return Language.GetInstance().GetText("IDS_CMS_NETWORK_TRAFFIC_OVERFLOW"); // IDS_CMS_NETWORK_TRAFFIC_OVERFLOW
                case LOG_TYPE.NETWORK_TRAFFIC_RECOVER: return Language.GetInstance().GetText("IDS_CMS_NETWORK_TRAFFIC_RECOVERED"); // IDS_CMS_NETWORK_TRAFFIC_RECOVERED
                case LOG_TYPE.OVERWRITE_DECODING: return Language.GetInstance().GetText("IDS_CMS_OVERWRITE_DECODING"); // IDS_CMS_OVERWRITE_DECODING
                case LOG_TYPE.RECORD_ERROR: return Language.GetInstance().GetText("IDS_CMS_RECORD_ERR"); // IDS_CMS_RECORD_ERR
                case LOG_TYPE.SYSTEM_SHUTDOWN: return Language.GetInstance().GetText("IDS_CMS_SYSTEM_SHUTDOWN"); // IDS_CMS_SYSTEM_SHUTDOWN
                case LOG_TYPE.REBOOT_MANUALLY: return Language.GetInstance().GetText("IDS_CMS_REBOOT_MANUALLY"); // IDS_CMS_REBOOT_MANUALLY
                case LOG_TYPE.REBOOT_UPGRADE: return Language.GetInstance().GetText("IDS_CMS_REBOOT_UPGRADE"); // IDS_CMS_REBOOT_UPGRADE
                // Puts the device text in parentheses after the connection-failure text. For
                // example "Connection failed" and "Device" give "Connection failed(Device)".
                // CAMERA_CONNECT_FAIL does the same with the camera text.
                case LOG_TYPE.DEVICE_CONNECT_FAIL: return string.Format("{0}({1})", Language.GetInstance().GetText("IDS_CMS_MSG_FAIL_CONNECTION"), Language.GetInstance().GetText("IDS_CMS_DEVICE")); // IDS_CMS_MSG_FAIL_CONNECTION5
                case LOG_TYPE.POWER_FAIL: return Language.GetInstance().GetText("IDS_CMS_POWER_FAIL"); // IDS_CMS_POWER_FAIL
                case LOG_TYPE.POWER_RECOVERY: return Language.GetInstance().GetText("IDS_CMS_POWER_RECOVER"); // IDS_CMS_POWER_RECOVER
                case LOG_TYPE.NETWORK_FAIL: return Language.GetInstance().GetText("IDS_CMS_NETWOR_FAIL"); // IDS_CMS_NETWOR_FAIL
                case LOG_TYPE.NETWORK_RECOVERY: return Language.GetInstance().GetText("IDS_CMS_NW_RECOVER"); // IDS_CMS_NW_RECOVER
                // SERVER_SERVICE_START and SERVER_SERVICE_STOP use IDS_CMS_SERVICE_ keys here and
                // have empty names, so the description is their only text.
                case LOG_TYPE.SERVER_SERVICE_START: return Language.GetInstance().GetText("IDS_CMS_SERVICE_START"); // IDS_CMS_SERVICE_START
                case LOG_TYPE.SERVER_SERVICE_STOP: return Language.GetInstance().GetText("IDS_CMS_SERVICE_STOP"); // IDS_CMS_SERVICE_STOP
                case LOG_TYPE.SYSTEM_TIME_CHANGED: return Language.GetInstance().GetText("IDS_CMS_SYSTEM_TIME_CHANGED"); // IDS_CMS_SYSTEM_TIME_CHANGED
                case LOG_TYPE.SYSTEM_RESTART: return Language.GetInstance().GetText("IDS_CMS_SCHEDULE_SYSTEM_RESTART"); // IDS_CMS_SCHEDULE_SYSTEM_RESTART
                case LOG_TYPE.SYSTEM_RESET: return Language.GetInstance().GetText("IDS_CMS_SYSTEM_RESET"); // IDS_CMS_SYSTEM_RESET
                case LOG_TYPE.PROFILE_CHANGED: return Language.GetInstance().GetText("IDS_CMS_VIDEO_PROFILE_CHANGED_VIDEO_SOURCE"); // IDS_CMS_VIDEO_PROFILE_CHANGED_VIDEO_SOURCE
                case LOG_TYPE.DISK_ADD: return Language.GetInstance().GetText("IDS_CMS_ADD_DISK"); // IDS_CMS_ADD_DISK
                case LOG_TYPE.DISK_ERASE: return Language.GetInstance().GetText("IDS_CMS_REMOVE_DISK"); // IDS_CMS_REMOVE_DISK
                // Uses the enum identifier itself, so the description reads "RECORD_FAIL"
                // regardless of the language.
                case LOG_TYPE.RECORD_FAIL: return LOG_TYPE.RECORD_FAIL.ToString(); // RECORD_FAIL

                case LOG_TYPE.DISK_THROUGHPUT_EXCEEDED: return Language.GetInstance().GetText("IDS_CMS_HA_DISK_THROUGHPUT_EXCEEDED");
                case LOG_TYPE.ARB_FAILED: return Language.GetInstance().GetText("IDS_CMS_ARB_FAILED"); // IDS_CMS_ARB_FAILED
                case LOG_TYPE.ARB_FAILED_NO_RESPONSE: return Language.GetInstance().GetText("IDS_CMS_ARB_FAILED_NO_RESPONSE"); // IDS_CMS_ARB_FAILED_NO_RESPONSE
                case LOG_TYPE.ARB_FAILED_NO_BACKUP_DATA: return Language.GetInstance().GetText("IDS_CMS_ARB_FAILED_NO_BACKUP_DATA"); // IDS_CMS_ARB_FAILED_NO_BACKUP_DATA
                case LOG_TYPE.ARB_FAILED_DISK_FULL: return Language.GetInstance().GetText("IDS_CMS_ARB_FAILED_DISK_FULL"); // IDS_CMS_ARB_FAILED_DISK_FULL
                case LOG_TYPE.ARB_FAILED_NO_SERVICE: return Language.GetInstance().GetText("IDS_CMS_ARB_FAILED_NO_SERVICE"); // IDS_CMS_ARB_FAILED_NO_SERVICE
                // Uses the same format as the name case, so for this type name and description are
                // built from the same two texts and match.
                case LOG_TYPE.ARB_FAILED_DEVICE_DISCONNECT: return string.Format("{0}({1})", Language.GetInstance().GetText("IDS_CMS_ARB_FAILED"), Language.GetInstance().GetText("IDS_CMS_DISCONNECTED")); // ARB_FAILED(cms_DISCONNECTED)

                case LOG_TYPE.RAID_MODE_ENABLE: return Language.GetInstance().GetText("IDS_CMS_RAID_MODE_ENABLE");
                case LOG_TYPE.RAID_MODE_DISABLE: return Language.GetInstance().GetText("IDS_CMS_RAID_MODE_DISABLE");
                case LOG_TYPE.RAID_SETUP_CHANGE: return Language.GetInstance().GetText("IDS_CMS_RAID_SETUP_CANCEL");
                case LOG_TYPE.RAID_BUILD_CANCEL: return Language.GetInstance().GetText("IDS_CMS_RAID_BUILD_CANCEL");
                case LOG_TYPE.RAID_BUILD_FAIL: return Language.GetInstance().GetText("IDS_CMS_RAID_BUILD_FAIL");
                case LOG_TYPE.RAID_REBUILD_START: return Language.GetInstance().GetText("IDS_CMS_RAID_REBUILD_STRART");
                case LOG_TYPE.RAID_REBUILD_END: return Language.GetInstance().GetText("IDS_CMS_RAID_REBUILD_END");
                case LOG_TYPE.RAID_REBUILD_FAIL: return Language.GetInstance().GetText("IDS_CMS_RAID_REBUILD_FAIL");
                case LOG_TYPE.RAID_DEGRADED: return Language.GetInstance().GetText("IDS_CMS_RAID_DEGRADED");
                case LOG_TYPE.RAID_ERROR: return Language.GetInstance().GetText("IDS_CMS_RAID_ERR");

                case LOG_TYPE.ISCSI_CONNECTED: return Language.GetInstance().GetText("IDS_CMS_ISCSI_CONNECTED");
                case LOG_TYPE.ISCSI_DISCONNECTED: return Language.GetInstance().GetText("IDS_CMS_ISCSI_DISCONNECTED");

                case LOG_TYPE.CAMERA: return ""; // CAMERA
                case LOG_TYPE.MOTION_DETECT: return Language.GetInstance().GetText("IDS_CMS_LOG_MOTION"); // IDS_CMS_LOG_MOTION
                case LOG_TYPE.AUDIO_DETECTION: return Language.GetInstance().GetText("IDS_CMS_AUDIO_DETECT"); // IDS_CMS_AUDIO_DETECT
                case LOG_TYPE.VIDEO_LOSS: return Language.GetInstance().GetText("IDS_CMS_LOG_VEIDOLOSS"); // IDS_CMS_LOG_VEIDOLOSS
                case LOG_TYPE.IV_DETECT: return Language.GetInstance().GetText("IDS_CMS_IV"); // IDS_CMS_IV
                case LOG_TYPE.IV_PASSING: return Language.GetInstance().GetText("IDS_CMS_PASSING"); // IDS_CMS_PASSING
                case LOG_TYPE.IV_ENTERING: return Language.GetInstance().GetText("IDS_CMS_ENTERING"); // IDS_CMS_ENTERING
                case LOG_TYPE.IV_EXITING: return Language.GetInstance().GetText("IDS_CMS_EXTING"); // IDS_CMS_EXTING
                // Uses the same slash join as the name case, so IV_DISAPPEARING's two fields hold
                // the same text.
                case LOG_TYPE.IV_DISAPPEARING: return string.Format("{0}/{1}", Language.GetInstance().GetText("IDS_CMS_APPEARING"), Language.GetInstance().GetText("IDS_CMS_DISAPPEARING"));
                case LOG_TYPE.IV_SCENE_CHANGE: return Language.GetInstance().GetText("IDS_CMS_SCENE_CHANGE"); // IDS_CMS_SCENE_CHANGE
                case LOG_TYPE.IV_TRACKING: return Language.GetInstance().GetText("IDS_CMS_TRACKING"); // IDS_CMS_TRACKING
                case LOG_TYPE.IV_FACE_DETECTING: return Language.GetInstance().GetText("IDS_CMS_FACE_DETECTING");
                // Appends the camera text in parentheses to the connection-failure text. For
                // example "Connection failed" and "Camera" give "Connection failed(Camera)", while
                // the name case returns only "Connection failed".
                case LOG_TYPE.CAMERA_CONNECT_FAIL: return string.Format("{0}({1})", Language.GetInstance().GetText("IDS_CMS_MSG_FAIL_CONNECTION"), Language.GetInstance().GetText("IDS_CMS_CAMERA"));
                case LOG_TYPE.CAMERA_CONNECT: return Language.GetInstance().GetText("IDS_CMS_CAMERA_CONNECT");
                case LOG_TYPE.CAMERA_DISCONNECT: return Language.GetInstance().GetText("IDS_CMS_CAMERA_DISCONNECT"); // IDS_CMS_CAMERA_DISCONNECT

                // The ARB cases repeat the name cases exactly, so name and description of
                // ARB_START and ARB_STOP are equal strings after Add or a refresh.
                case LOG_TYPE.ARB_START: return string.Format("{0} {1}", Language.GetInstance().GetText("IDS_CMS_AUTO_RECOVERY_BACKUP"), Language.GetInstance().GetText("IDS_CMS_START")); // ARBs_START
                case LOG_TYPE.ARB_STOP: return string.Format("{0} {1}", Language.GetInstance().GetText("IDS_CMS_AUTO_RECOVERY_BACKUP"), Language.GetInstance().GetText("STRING_FINISHED")); // ARBs_STOP
                case LOG_TYPE.USER_CAMERA_CAPTURE: return Language.GetInstance().GetText("IDS_CMS_CAMERA_SAVE");
                case LOG_TYPE.USER_CAMERA_PRINT: return Language.GetInstance().GetText("IDS_CMS_CAMERA_PRINTLOG");
                case LOG_TYPE.USER_CAMERA_BACKUP_START: return Language.GetInstance().GetText("IDS_CMS_CAMERA_BACKUP_START");
                case LOG_TYPE.USER_CAMERA_BACKUP_END: return Language.GetInstance().GetText("IDS_CMS_CAMERA_BACKUP_END");
                case LOG_TYPE.USER_CAMERA_LOCALRECORDING_START: return Language.GetInstance().GetText("IDS_CMS_LOCAL_RECORDING_START");
                case LOG_TYPE.USER_CAMERA_LOCALRECORDING_END: return Language.GetInstance().GetText("IDS_CMS_LOCAL_RECORDING_END");
                case LOG_TYPE.USER_CAMERA_PTZ: return Language.GetInstance().GetText("IDS_CMS_PTZ_CONTROLLOG");

                case LOG_TYPE.NO_SDCARD: return Language.GetInstance().GetText("IDS_CMS_NO_SDCARD"); // IDS_CMS_NO_SDCARD
                case LOG_TYPE.SD_CARD_STORAGE_ERR: return Language.GetInstance().GetText("IDS_CMS_SD_CARD_STORAGE_ERR"); // IDS_CMS_SD_CARD_STORAGE_ERR
                case LOG_TYPE.SD_CARD_RECORDING_ERR: return Language.GetInstance().GetText("IDS_CMS_SD_CARD_RECORDING_ERR"); // IDS_CMS_SD_CARD_RECORDING_ERR
                case LOG_TYPE.SD_CARD_ADD: return Language.GetInstance().GetText("IDS_CMS_SD_CARD_ADD"); // IDS_CMS_SD_CARD_ADD
                case LOG_TYPE.SD_CARD_REMOVE: return Language.GetInstance().GetText("IDS_CMS_SD_CARD_REMOVE"); // IDS_CMS_SD_CARD_REMOVE
                case LOG_TYPE.SD_CARD_FORMAT: return Language.GetInstance().GetText("IDS_CMS_SD_CARD_FORMAT"); // IDS_CMS_SD_CARD_FORMAT
                case LOG_TYPE.NAS_FORMAT: return Language.GetInstance().GetText("IDS_CMS_SD_NAS_FORMAT"); // IDS_CMS_SD_NAS_FORMAT
                case LOG_TYPE.NAS_FAIL: return Language.GetInstance().GetText("IDS_CMS_SD_NAS_FAIL"); // IDS_CMS_SD_NAS_FAIL
                case LOG_TYPE.NAS_FULL: return Language.GetInstance().GetText("IDS_CMS_SD_NAS_FULL"); // IDS_CMS_SD_NAS_FULL
                case LOG_TYPE.NAS_CONNECT: return Language.GetInstance().GetText("IDS_CMS_SD_NAS_CONNECT"); // IDS_CMS_SD_NAS_CONNECT
                case LOG_TYPE.NAS_DISCONNECT: return Language.GetInstance().GetText("IDS_CMS_SD_NAS_DISCONNECT"); // IDS_CMS_SD_NAS_DISCONNECT
                case LOG_TYPE.SDCARD_FAIL: return Language.GetInstance().GetText("IDS_CMS_SDCARD_FAIL"); // IDS_CMS_SDCARD_FAIL
                case LOG_TYPE.SDCARD_FULL: return Language.GetInstance().GetText("IDS_CMS_SDCARD_FULL"); // IDS_CMS_SDCARD_FULL

                // These are fixed English literals that no language switch alters.
                case LOG_TYPE.DEFOCUSED: return "DeFocused";
                // Each of these descriptions is a longer sentence than its short literal name. For
                // example ASSET_PROTECTION is named "Asset Protection" but described as "Removal
                // of protected asset detected".
                case LOG_TYPE.ASSET_PROTECTION: return "Removal of protected asset detected";
                case LOG_TYPE.CAMERA_TEMPERING: return "Camera scene blocked";
                case LOG_TYPE.CROWD_DETECTION: return "Densely crowded area detected";
                case LOG_TYPE.LOITERING: return "Loitering person detected";
                case LOG_TYPE.OCCUPANCY: return "Grouped people detected";
                // STERILE_ZONE and THERMAL_CAMERA share the phrase "Moving person detected", and
                // STERILE_ZONE alone adds a suffix in parentheses.
                case LOG_TYPE.STERILE_ZONE: return "Moving person detected(STERILE ZONE)";
                case LOG_TYPE.STOPPED_VEHICLE: return "Stopped vehicle detected";
                case LOG_TYPE.SUSPICIOUS_OBJECT: return "Suspicious object detected";
                case LOG_TYPE.THERMAL_CAMERA: return "Moving person detected";
                case LOG_TYPE.VEHICLE_TAILGATING: return "Tailgating vehicle detected";
                // IV_INTRUSION and IV_LOITERING return the same key as their name cases, so each
                // of these entries holds one localized text in both fields.
                case LOG_TYPE.IV_INTRUSION: return Language.GetInstance().GetText("IDS_CMS_INTRUSION"); // IDS_CMS_INTRUSION
                case LOG_TYPE.IV_LOITERING: return Language.GetInstance().GetText("IDS_CMS_LOITERING"); // IDS_CMS_LOITERING
                case LOG_TYPE.FOG_DETECTION: // fog
                    return Language.GetInstance().GetText("IDS_CMS_FOG_DETECTION");
                case LOG_TYPE.AUDIO_ANALYTICS_SCREAM: return string.Format("{0}({1})", Language.GetInstance().GetText("IDS_CMS_AUDIO_DETECT"), Language.GetInstance().GetText("IDS_CMS_SCREAM"));
                case LOG_TYPE.AUDIO_ANALYTICS_GUNSHOT: return string.Format("{0}({1})", Language.GetInstance().GetText("IDS_CMS_AUDIO_DETECT"), Language.GetInstance().GetText("IDS_CMS_GUNSHOT"));
                case LOG_TYPE.AUDIO_ANALYTICS_EXPLOSION: return string.Format("{0}({1})", Language.GetInstance().GetText("IDS_CMS_AUDIO_DETECT"), Language.GetInstance().GetText("IDS_CMS_EXPLOSION"));
                case LOG_TYPE.AUDIO_ANALYTICS_GLASSBREACK: return string.Format("{0}({1})", Language.GetInstance().GetText("IDS_CMS_AUDIO_DETECT"), Language.GetInstance().GetText("IDS_CMS_GLASSBREAK"));
                case LOG_TYPE.SENSOR: return Language.GetInstance().GetText("IDS_CMS_SENSOR"); // SENSOR
                case LOG_TYPE.ALARM_IN: return Language.GetInstance().GetText("IDS_CMS_SENSOR"); // IDS_CMS_SENSOR_IN
                case LOG_TYPE.ALARM_OUT: return Language.GetInstance().GetText("IDS_CMS_ALARM_OUT"); // IDS_CMS_ALARM_OUT
                case LOG_TYPE.ALARM_OUT_ON: return Language.GetInstance().GetText("IDS_CMS_ALARM_OUT_ON"); // IDS_CMS_ALARM_OUT_ON
                case LOG_TYPE.ALARM_OUT_OFF: return Language.GetInstance().GetText("IDS_CMS_ALARM_OUT_OFF"); // IDS_CMS_ALARM_OUT_OFF
                case LOG_TYPE.HIGH_AVAILABILITY: return Language.GetInstance().GetText("IDS_CMS_HA"); // IDS_CMS_HA

                case LOG_TYPE.HA_SERVICE_START: return Language.GetInstance().GetText("IDS_CMS_HASERVICE_START"); // IDS_CMS_HASERVICE_START
                case LOG_TYPE.HA_SERVICE_STOP: return Language.GetInstance().GetText("IDS_CMS_HASERVICE_STOP"); // IDS_CMS_HASERVICE_STOP
                case LOG_TYPE.HA_NO_STANDBY_CLIENT: return Language.GetInstance().GetText("IDS_CMS_NO_STANDBY_CLIENT"); // IDS_CMS_NO_STANDBY_CLIENT
                case LOG_TYPE.HA_STANDBY_CLIENT_BROKEN: return Language.GetInstance().GetText("IDS_CMS_STANDBY_CLEINT_BROKEN"); // IDS_CMS_STANDBY_CLEINT_BROKEN
                case LOG_TYPE.HA_FAILOVER_REQUEST: return Language.GetInstance().GetText("IDS_CMS_FAILOVER_REQEUST"); // IDS_CMS_FAILOVER_REQEUST
                case LOG_TYPE.HA_FAILOVER_SUCCEEDED: return Language.GetInstance().GetText("IDS_CMS_FAILOVER_SUCCEEDED"); // IDS_CMS_FAILOVER_SUCCEEDED
                case LOG_TYPE.HA_FAILOVER_FAILED: return Language.GetInstance().GetText("IDS_CMS_FAILOVER_FAILED"); // IDS_CMS_FAILOVER_FAILED
                case LOG_TYPE.HA_FAILBACK_REQUEST: return Language.GetInstance().GetText("IDS_CMS_FAILBACK_REQEUST"); // IDS_CMS_FAILBACK_REQEUST
                case LOG_TYPE.HA_FAILBACK_SUCCEEDED: return Language.GetInstance().GetText("IDS_CMS_FAILBACK_SUCCEEDED"); // IDS_CMS_FAILBACK_SUCCEEDED
                case LOG_TYPE.HA_FAILBACK_FAILED: return Language.GetInstance().GetText("IDS_CMS_FAILBACK_FAILED"); // IDS_CMS_FAILBACK_FAILED

                case LOG_TYPE.HA_ACTIVE_CLIENT_ENABLED: return Language.GetInstance().GetText("IDS_HA_ACTIVE_CLIENT_ENABLED");
                case LOG_TYPE.HA_ACTIVE_CLIENT_DISABLED: return Language.GetInstance().GetText("IDS_HA_ACTIVE_CLIENT_DISABLED");
                case LOG_TYPE.HA_STANDBY_CLIENT_ENABLED: return Language.GetInstance().GetText("IDS_HA_STANDBY_CLIENT_ENABLED");
                case LOG_TYPE.HA_STANDBY_CLIENT_DISABLED: return Language.GetInstance().GetText("IDS_HA_STANDBY_CLIENT_DISABLED");
                case LOG_TYPE.HA_ACTIVE_CLIENT_RECOVERY_REQUEST: return Language.GetInstance().GetText("IDS_HA_ACTIVE_CLIENT_RECOVERY_REQUEST");
                case LOG_TYPE.HA_ACTIVE_CLIENT_RECOVERY_SUCCEEDED: return Language.GetInstance().GetText("IDS_HA_ACTIVE_CLIENT_RECOVERY_SUCCEEDED");
                case LOG_TYPE.HA_ACTIVE_CLIENT_RECOVERY_FAILED_BY_DISCONNECTED: return Language.GetInstance().GetText("IDS_HA_ACTIVE_CLIENT_RECOVERY_FAILED_BY_DISCONNECTED");
                case LOG_TYPE.HA_ACTIVE_CLIENT_RECOVERY_FAILED_BY_DISK_FULL: return Language.GetInstance().GetText("IDS_HA_ACTIVE_CLIENT_RECOVERY_FAILED_BY_DISK_FULL");
                case LOG_TYPE.HA_ACTIVE_CLIENT_RECOVERY_FAILED_BY_NO_RESPONSE: return Language.GetInstance().GetText("IDS_HA_ACTIVE_CLIENT_RECOVERY_FAILED_BY_NO_RESPONSE");
                case LOG_TYPE.HA_ACTIVE_CLIENT_RECOVERY_FAILED_BY_USER_CANCEL: return Language.GetInstance().GetText("IDS_HA_ACTIVE_CLIENT_RECOVERY_FAILED_BY_USER_CANCEL");
                case LOG_TYPE.HA_STANDBY_CLIENT_RECOVERY_RESPONSE: return Language.GetInstance().GetText("IDS_HA_STANDBY_CLIENT_RECOVERY_RESPONSE");
                case LOG_TYPE.HA_STANDBY_CLIENT_RECOVERY_FAILED_BY_DISCONNECCTED: return Language.GetInstance().GetText("IDS_HA_STANDBY_CLIENT_RECOVERY_FAILED_BY_DISCONNECCTED");
                case LOG_TYPE.HA_STANDBY_CLIENT_RECOVERY_STOPPED_BY_USER_CANCEL: return Language.GetInstance().GetText("IDS_HA_STANDBY_CLIENT_RECOVERY_STOPPED_BY_USER_CANCEL");
                case LOG_TYPE.HA_STANDBY_CLIENT_RECOVERY_FAILED_BY_NOT_EXIST_FILE: return Language.GetInstance().GetText("IDS_HA_STANDBY_CLIENT_RECOVERY_FAILED_BY_NOT_EXIST_FILE");
                case LOG_TYPE.HA_NO_SETTING_RESTORE_DISK: return Language.GetInstance().GetText("IDS_HA_NO_SETTING_RESTORE_DISK");
                case LOG_TYPE.HA_RECOVERY_FAIL: return Language.GetInstance().GetText("IDS_HA_RECOVERY_FAIL");
                case LOG_TYPE.ACCESS_CONTROL: return Language.GetInstance().GetText("IDS_CMS_ACCESS_CONTROL");
                case LOG_TYPE.AC_INPUT_SIGNAL_OCCURED: return Language.GetInstance().GetText("IDS_CMS_INPUT_SIGNAL_OCCURED");
                case LOG_TYPE.AC_INPUT_SIGNAL_RELEASED: return Language.GetInstance().GetText("IDS_CMS_INPUT_SIGNAL_RELEASED");
                case LOG_TYPE.AC_SYSTEM_SETUP_MODE: return Language.GetInstance().GetText("IDS_CMS_SYSTEM_SETUP_MODE");
                case LOG_TYPE.AC_INPUT_DISCONNECTED: return Language.GetInstance().GetText("IDS_CMS_INPUT_DISCONNECT");
                case LOG_TYPE.AC_ACCESS_GRANTED: return Language.GetInstance().GetText("IDS_CMS_ACCESS_GRANTED");
                case LOG_TYPE.AC_ACCESS_DENIED: return Language.GetInstance().GetText("IDS_CMS_ACCESS_DENIED");
                case LOG_TYPE.AC_INVALID_TIME_SCHEDULE: return Language.GetInstance().GetText("IDS_CMS_INVALID_TIME_SHCEDULE");
                case LOG_TYPE.AC_ANTIPASS_BACK_ENTRY: return Language.GetInstance().GetText("IDS_CMS_ANTIPASSBACK_ENTRY");
                case LOG_TYPE.AC_ANTIPASS_BACK_EXIT: return Language.GetInstance().GetText("IDS_CMS_ANTIPASSBACK_EXIT");
                case LOG_TYPE.AC_INVALID_PASSWORD: return Language.GetInstance().GetText("IDS_CMS_INVALID_PASSWORD");
                case LOG_TYPE.AC_ACCESS_DOOR_ERROR: return Language.GetInstance().GetText("IDS_CMS_ACCESS_DOOR_ERROR");
                case LOG_TYPE.AC_BIOMETRIC_ERROR: return Language.GetInstance().GetText("IDS_CMS_BIO_ERROR");
                case LOG_TYPE.AC_DURESS_ALARM: return Language.GetInstance().GetText("IDS_CMS_DURESS_ALARM");
                case LOG_TYPE.AC_ARM: return Language.GetInstance().GetText("IDS_CMS_ACCESS_ARM");
                case LOG_TYPE.AC_DISARM: return Language.GetInstance().GetText("IDS_CMS_ACCESS_DISARM");
                case LOG_TYPE.AC_OVERTIME_DOOR_OPENED: return Language.GetInstance().GetText("IDS_CMS_OVERTIME_DOOR_OPENED");
                case LOG_TYPE.AC_OVERTIME_DOOR_CLOSED: return Language.GetInstance().GetText("IDS_CMS_OVERTIME_DOOR_CLOSED");
                case LOG_TYPE.AC_FORCED_DOOR_OPENED: return Language.GetInstance().GetText("IDS_CMS_FORCED_DOOR_OPENED");
                case LOG_TYPE.AC_2Men_TIME: return Language.GetInstance().GetText("IDS_CMS_2MEN_TIMEOUT");
                case LOG_TYPE.AC_ACCESS_TRIAL_WHILE_ARMED: return Language.GetInstance().GetText("IDS_CMS_ACCESS_TRIAL_WHILE_ARMED");
                case LOG_TYPE.AC_IO_STATUS_CHANGE: return Language.GetInstance().GetText("IDS_CMS_AC_IO_STATUS_CHANGE");
                // The WAC descriptions use exactly the keys of the name switch. Editing a key in
                // one switch but not in the other would leave name and description pointing at
                // different texts.
                case LOG_TYPE.WAC_TAMPERSWITCH_SIGNAL_OCCURED: return Language.GetInstance().GetText("IDS_CMS_WAC_TAMPERSWITCH_SIGNAL_OCCURRED");
                case LOG_TYPE.WAC_TAMPERSWITCH_SIGNAL_RELEASED: return Language.GetInstance().GetText("IDS_CMS_WAC_TAMPERSWITCH_SIGNAL_RELEASED");
                case LOG_TYPE.WAC_TAMPERSWITCH_ALARM_OCCURED: return Language.GetInstance().GetText("IDS_CMS_WAC_TAMPERSWITCH_ALARM_OCCURRED");
                case LOG_TYPE.WAC_TAMPERSWITCH_ALARM_CLEARED: return Language.GetInstance().GetText("IDS_CMS_WAC_TAMPERSWITCH_ALARM_CLEARED");
                case LOG_TYPE.WAC_FAILURE_SIGNAL_OCCURED: return Language.GetInstance().GetText("IDS_CMS_WAC_FAILURE_SIGNAL_OCCURRED");
                case LOG_TYPE.WAC_FAILURE_SIGNAL_RELEASED: return Language.GetInstance().GetText("IDS_CMS_WAC_FAILURE_SIGNAL_RELEASED");
                case LOG_TYPE.WAC_FAILURE_ALARM_OCCURED: return Language.GetInstance().GetText("IDS_CMS_WAC_FAILURE_ALARM_OCCURRED");
                case LOG_TYPE.WAC_FAILURE_ALARM_CLEARED: return Language.GetInstance().GetText("IDS_CMS_WAC_FAILURE_ALARM_CLEARED");
                case LOG_TYPE.WAC_BATTERY_FAILURE_SIGNAL_OCCURED: return Language.GetInstance().GetText("IDS_CMS_WAC_BATTERY_FAILURE_SIGNAL_OCCURRED");
                case LOG_TYPE.WAC_BATTERY_FAILURE_SIGNAL_RELEASED: return Language.GetInstance().GetText("IDS_CMS_WAC_BATTERY_FAILURE_SIGNAL_RELEASED");
                case LOG_TYPE.WAC_BATTERY_FAILURE_ALARM_OCCURED: return Language.GetInstance().GetText("IDS_CMS_WAC_BATTERY_FAILURE_ALARM_OCCURRED");
                case LOG_TYPE.WAC_BATTERY_FAILURE_ALARM_CLEARED: return Language.GetInstance().GetText("IDS_CMS_WAC_BATTERY_FAILURE_ALARM_CLEARED");
                case LOG_TYPE.WAC_ACESS_CONTROL_DEVICE_CONNECTED: return Language.GetInstance().GetText("IDS_CMS_WAC_ACESS_CONTROL_DEVICE_CONNECTED");
                case LOG_TYPE.WAC_ACESS_CONTROL_DEVICE_DISCONNECTED: return Language.GetInstance().GetText("IDS_CMS_WAC_ACESS_CONTROL_DEVICE_DISCONNECTED");
                case LOG_TYPE.WAC_INPUT_POINT_ALARM_CLEARED: return Language.GetInstance().GetText("IDS_CMS_WAC_INPUT_POINT_ALARM_CLEARED");
                case LOG_TYPE.WAC_GRANT_ACCESS_EXTENDED: return Language.GetInstance().GetText("IDS_CMS_WAC_GRANT_ACCESS_EXTENDED");
                case LOG_TYPE.WAC_GRANT_ELEVATOR_ACCESS: return Language.GetInstance().GetText("IDS_CMS_WAC_GRANT_ELEVATOR_ACCESS");
                case LOG_TYPE.WAC_DENY_ACCESS_UNKNOWN_READER: return Language.GetInstance().GetText("IDS_CMS_WAC_DENY_ACCESS_UNKNOWN_READER");
                case LOG_TYPE.WAC_DENY_ACCESS_CARDORPIN_DELETED: return Language.GetInstance().GetText("IDS_CMS_WAC_DENY_ACCESS_CARDORPIN_DELETED");
                case LOG_TYPE.WAC_DENY_ACCESS_DOOR_GROUP_OR_SCHEDULE_NOT_CONFIGURED: return Language.GetInstance().GetText("IDS_CMS_WAC_DENY_ACCESS_DOOR_GROUP_OR_SCHEDULE_NOT_CONFIGURED");
                case LOG_TYPE.WAC_DENY_ACCESS_CARD_NOT_ACTIVE: return Language.GetInstance().GetText("IDS_CMS_WAC_DENY_ACCESS_CARD_NOT_ACTIVE");
                case LOG_TYPE.WAC_ANTIPASSBACK_VIOLATED: return Language.GetInstance().GetText("IDS_CMS_WAC_ANTIPASSBACK_VIOLATED");
                case LOG_TYPE.WAC_REX_SWITCH_SIGNAL_OCCURED: return Language.GetInstance().GetText("IDS_CMS_WAC_REX_SWITCH_SIGNAL_OCCURED");
                case LOG_TYPE.WAC_REX_SWITCH_SIGNAL_RELEASED: return Language.GetInstance().GetText("IDS_CMS_WAC_REX_SWITCH_SIGNAL_RELEASED");
                case LOG_TYPE.WAC_REX_SWITCH_ALARAM_OCCURED: return Language.GetInstance().GetText("IDS_CMS_WAC_REX_SWITCH_ALARAM_OCCURED");
                case LOG_TYPE.WAC_REX_SWITCH_ALARAM_CLEARED: return Language.GetInstance().GetText("IDS_CMS_WAC_REX_SWITCH_ALARAM_CLEARED");
                case LOG_TYPE.WAC_DOOR_SWITCH_SIGNAL_OCCURED: return Language.GetInstance().GetText("IDS_CMS_WAC_DOOR_SWITCH_SIGNAL_OCCURED");
                case LOG_TYPE.WAC_DOOR_SWITCH_SIGNAL_RELEASED: return Language.GetInstance().GetText("IDS_CMS_WAC_DOOR_SWITCH_SIGNAL_RELEASED");
                case LOG_TYPE.WAC_DOOR_SWITCH_ALARAM_OCCURED: return Language.GetInstance().GetText("IDS_CMS_WAC_DOOR_SWITCH_ALARAM_OCCURED");
                case LOG_TYPE.WAC_DOOR_SWITCH_ALARAM_CLEARED: return Language.GetInstance().GetText("IDS_CMS_WAC_DOOR_SWITCH_ALARAM_CLEARED");
                case LOG_TYPE.WAC_DOOR_FORCED_ALARAM_RELEASED: return Language.GetInstance().GetText("IDS_CMS_WAC_DOOR_FORCED_ALARAM_RELEASED");
                case LOG_TYPE.ID_BURGLARY_ALARM: return Language.GetInstance().GetText("IDS_CMS_BURGLARY_ALARM");
                // EPOS's description is the same literal as its name.
                case LOG_TYPE.EPOS: return "EPOS";
                case LOG_TYPE.EPOS_OCCUR: return "Receipt Printed";
                // The intercom descriptions repeat the name literals case for case, apart from the
                // IO status case at the end.
                case LOG_TYPE.STENTOFON: return "INTERCOM"; //12.05.06
                case LOG_TYPE.STNT_STATION_FREE: return "INTERCOM FREE"; //12.05.06
                case LOG_TYPE.STNT_STATION_BUSY: return "INTERCOM BUSY"; //12.05.06
                case LOG_TYPE.STNT_CALL_REQUEST: return "INTERCOM CALL REQUEST"; //12.05.06
                case LOG_TYPE.STNT_CALL_CONNECT: return "INTERCOM CONNECT"; //12.05.06
                case LOG_TYPE.STNT_CALL_DISCONNECT: return "INTERCOM DISCONNECT"; //12.05.06
                // This is the one intercom description whose literal differs from the name literal
                // for the same type.
                case LOG_TYPE.STNT_IO_STATUS_CHANGE: return "STENTOFON IO STATUS CHANGE"; //12.05.06

            }
            // Reached by the VA zone types, INTRUSION_DETECT, AC_DOOR and any other type without a
            // case, all of which get an empty description.
            return "";
        }

        /// <summary>
        /// Re-localizes every entry after a language change. A type added in Init but not listed
        /// here keeps the text from the language that was active when Add ran. Types listed here
        /// but absent from the table are skipped, because the single-type overload returns false
        /// for them.
        /// </summary>
        public void RefreshLanguage()
        {
            // Calls the single-type overload once per type, and each call takes and releases the
            // lock by itself. Another thread can therefore read the table between two calls and
            // find some entries in the new language and some still in the old. The return values
            // are discarded, so types missing from the table are passed over.
            RefreshLanguage(LOG_TYPE.USER);
            RefreshLanguage(LOG_TYPE.LOG_IN);
            RefreshLanguage(LOG_TYPE.LOG_OUT);
            RefreshLanguage(LOG_TYPE.SYSTEM);
            RefreshLanguage(LOG_TYPE.SYSTEM_START);
            RefreshLanguage(LOG_TYPE.SYSTEM_STOP);
            RefreshLanguage(LOG_TYPE.CONFIG_ENTER);
            RefreshLanguage(LOG_TYPE.CONFIG_EXIT);
            RefreshLanguage(LOG_TYPE.CONFIG_INITIALIZE);
            RefreshLanguage(LOG_TYPE.CONFIG_IMPORT);
            RefreshLanguage(LOG_TYPE.CONFIG_EXPORT);
            RefreshLanguage(LOG_TYPE.COMPOSITE_EVENT);
            RefreshLanguage(LOG_TYPE.SYSTEM_MESSAGE_EVENT);
            // DEVICE's name shares its text with SYSTEM, and its description is set back to ""
            // whenever its default flag is true.
            RefreshLanguage(LOG_TYPE.DEVICE);
            RefreshLanguage(LOG_TYPE.CONNECT);
            RefreshLanguage(LOG_TYPE.DISCONNECT);
            RefreshLanguage(LOG_TYPE.TIME_CHANGED);
            RefreshLanguage(LOG_TYPE.DISK_FULL);
            RefreshLanguage(LOG_TYPE.DISK_FAIL);
            RefreshLanguage(LOG_TYPE.RECORD_START);
            RefreshLanguage(LOG_TYPE.RECORD_STOP);
            RefreshLanguage(LOG_TYPE.BACKUP_START);
            RefreshLanguage(LOG_TYPE.BACKUP_STOP);
            RefreshLanguage(LOG_TYPE.MEDIA_COVERT);
            RefreshLanguage(LOG_TYPE.CAMERA_OFF);
            RefreshLanguage(LOG_TYPE.NO_HDD);
            RefreshLanguage(LOG_TYPE.BEING_UPDATED);
            RefreshLanguage(LOG_TYPE.RECORDING_FILTERING_START);
            RefreshLanguage(LOG_TYPE.RECORDING_FILTERING_END);
            RefreshLanguage(LOG_TYPE.FAN_STATUS_FAIL);
            RefreshLanguage(LOG_TYPE.FAN_STATUS_RECOVER);
            RefreshLanguage(LOG_TYPE.BATTERY_FAIL);
            RefreshLanguage(LOG_TYPE.NETWORK_TRAFFIC_OVERFLOW);
            RefreshLanguage(LOG_TYPE.NETWORK_TRAFFIC_RECOVER);
            RefreshLanguage(LOG_TYPE.OVERWRITE_DECODING);
            RefreshLanguage(LOG_TYPE.RECORD_ERROR);
            RefreshLanguage(LOG_TYPE.SYSTEM_SHUTDOWN);
            RefreshLanguage(LOG_TYPE.REBOOT_MANUALLY);
            RefreshLanguage(LOG_TYPE.REBOOT_UPGRADE);
            RefreshLanguage(LOG_TYPE.DEVICE_CONNECT_FAIL);
            RefreshLanguage(LOG_TYPE.POWER_FAIL);
            RefreshLanguage(LOG_TYPE.POWER_RECOVERY);
            RefreshLanguage(LOG_TYPE.NETWORK_FAIL);
            RefreshLanguage(LOG_TYPE.NETWORK_RECOVERY);
            RefreshLanguage(LOG_TYPE.SERVER_SERVICE_START);
            RefreshLanguage(LOG_TYPE.SERVER_SERVICE_STOP);
            RefreshLanguage(LOG_TYPE.SYSTEM_TIME_CHANGED);
            RefreshLanguage(LOG_TYPE.SYSTEM_RESTART);
            RefreshLanguage(LOG_TYPE.SYSTEM_RESET);
            RefreshLanguage(LOG_TYPE.PROFILE_CHANGED);
            RefreshLanguage(LOG_TYPE.DISK_ADD);
            RefreshLanguage(LOG_TYPE.DISK_ERASE);
            // RECORD_FAIL's description stays the enum identifier in every language, so this call
            // changes only its name.
            RefreshLanguage(LOG_TYPE.RECORD_FAIL);
            RefreshLanguage(LOG_TYPE.DISK_THROUGHPUT_EXCEEDED);
            RefreshLanguage(LOG_TYPE.ARB_FAILED);
            RefreshLanguage(LOG_TYPE.ARB_FAILED_NO_RESPONSE);
            RefreshLanguage(LOG_TYPE.ARB_FAILED_NO_BACKUP_DATA);
            RefreshLanguage(LOG_TYPE.ARB_FAILED_DISK_FULL);
            RefreshLanguage(LOG_TYPE.ARB_FAILED_NO_SERVICE);
            RefreshLanguage(LOG_TYPE.ARB_FAILED_DEVICE_DISCONNECT);
            RefreshLanguage(LOG_TYPE.RAID_MODE_ENABLE);
            RefreshLanguage(LOG_TYPE.RAID_MODE_DISABLE);
            RefreshLanguage(LOG_TYPE.RAID_SETUP_CHANGE);
            RefreshLanguage(LOG_TYPE.RAID_BUILD_CANCEL);
            RefreshLanguage(LOG_TYPE.RAID_BUILD_FAIL);
            RefreshLanguage(LOG_TYPE.RAID_REBUILD_START);
            RefreshLanguage(LOG_TYPE.RAID_REBUILD_END);
            RefreshLanguage(LOG_TYPE.RAID_REBUILD_FAIL);
            RefreshLanguage(LOG_TYPE.RAID_DEGRADED);
            RefreshLanguage(LOG_TYPE.RAID_ERROR);
            RefreshLanguage(LOG_TYPE.ISCSI_CONNECTED);
            RefreshLanguage(LOG_TYPE.ISCSI_DISCONNECTED);
            RefreshLanguage(LOG_TYPE.CAMERA);
            RefreshLanguage(LOG_TYPE.MOTION_DETECT);
            RefreshLanguage(LOG_TYPE.AUDIO_DETECTION);
            RefreshLanguage(LOG_TYPE.VIDEO_LOSS);
            RefreshLanguage(LOG_TYPE.IV_DETECT);
            RefreshLanguage(LOG_TYPE.IV_PASSING);
            RefreshLanguage(LOG_TYPE.IV_ENTERING);
            RefreshLanguage(LOG_TYPE.IV_EXITING);
            RefreshLanguage(LOG_TYPE.IV_DISAPPEARING);
            RefreshLanguage(LOG_TYPE.IV_SCENE_CHANGE);
            RefreshLanguage(LOG_TYPE.IV_TRACKING);
            RefreshLanguage(LOG_TYPE.IV_FACE_DETECTING);
            RefreshLanguage(LOG_TYPE.CAMERA_CONNECT_FAIL);
            RefreshLanguage(LOG_TYPE.CAMERA_CONNECT);
            RefreshLanguage(LOG_TYPE.CAMERA_DISCONNECT);
            RefreshLanguage(LOG_TYPE.ARB_START);
            RefreshLanguage(LOG_TYPE.ARB_STOP);
            RefreshLanguage(LOG_TYPE.USER_CAMERA_CAPTURE);
            RefreshLanguage(LOG_TYPE.USER_CAMERA_PRINT);
            RefreshLanguage(LOG_TYPE.USER_CAMERA_BACKUP_START);
            RefreshLanguage(LOG_TYPE.USER_CAMERA_BACKUP_END);
            RefreshLanguage(LOG_TYPE.USER_CAMERA_LOCALRECORDING_START);
            RefreshLanguage(LOG_TYPE.USER_CAMERA_LOCALRECORDING_END);
            RefreshLanguage(LOG_TYPE.USER_CAMERA_PTZ);
            // The SD card types appear here in a different order from Init and the switches, which
            // has no effect because each call looks up its own key.
            RefreshLanguage(LOG_TYPE.NO_SDCARD);
            RefreshLanguage(LOG_TYPE.SDCARD_FAIL);
            RefreshLanguage(LOG_TYPE.SDCARD_FULL);
            RefreshLanguage(LOG_TYPE.SD_CARD_STORAGE_ERR);
            RefreshLanguage(LOG_TYPE.SD_CARD_RECORDING_ERR);
            RefreshLanguage(LOG_TYPE.SD_CARD_ADD);
            RefreshLanguage(LOG_TYPE.SD_CARD_REMOVE);
            RefreshLanguage(LOG_TYPE.SD_CARD_FORMAT);
            RefreshLanguage(LOG_TYPE.NAS_FORMAT);
            RefreshLanguage(LOG_TYPE.NAS_FAIL);
            RefreshLanguage(LOG_TYPE.NAS_FULL);
            RefreshLanguage(LOG_TYPE.NAS_CONNECT);
            RefreshLanguage(LOG_TYPE.NAS_DISCONNECT);
            // This literal-text group is refreshed as well. The strings written back are the same
            // in every language, so the visible effect is to put the literal name back over any
            // name set by Update.
            RefreshLanguage(LOG_TYPE.DEFOCUSED);
            RefreshLanguage(LOG_TYPE.ASSET_PROTECTION);
            RefreshLanguage(LOG_TYPE.CAMERA_TEMPERING);
            RefreshLanguage(LOG_TYPE.CROWD_DETECTION);
            RefreshLanguage(LOG_TYPE.LOITERING);
            RefreshLanguage(LOG_TYPE.OCCUPANCY);
            // Init does not add STERILE_ZONE, so on a table built by Init alone this call returns
            // false and changes nothing.
            RefreshLanguage(LOG_TYPE.STERILE_ZONE);
            RefreshLanguage(LOG_TYPE.STOPPED_VEHICLE);
            RefreshLanguage(LOG_TYPE.SUSPICIOUS_OBJECT);
            RefreshLanguage(LOG_TYPE.THERMAL_CAMERA);
            RefreshLanguage(LOG_TYPE.VEHICLE_TAILGATING);
            RefreshLanguage(LOG_TYPE.SENSOR);
            RefreshLanguage(LOG_TYPE.ALARM_IN);
            RefreshLanguage(LOG_TYPE.ALARM_OUT);
            RefreshLanguage(LOG_TYPE.ALARM_OUT_ON);
            RefreshLanguage(LOG_TYPE.ALARM_OUT_OFF);
            RefreshLanguage(LOG_TYPE.HIGH_AVAILABILITY);
            RefreshLanguage(LOG_TYPE.HA_SERVICE_START);
            RefreshLanguage(LOG_TYPE.HA_SERVICE_STOP);
            RefreshLanguage(LOG_TYPE.HA_NO_STANDBY_CLIENT);
            RefreshLanguage(LOG_TYPE.HA_STANDBY_CLIENT_BROKEN);
            RefreshLanguage(LOG_TYPE.HA_FAILOVER_REQUEST);
            RefreshLanguage(LOG_TYPE.HA_FAILOVER_SUCCEEDED);
            RefreshLanguage(LOG_TYPE.HA_FAILOVER_FAILED);
            RefreshLanguage(LOG_TYPE.HA_FAILBACK_REQUEST);
            RefreshLanguage(LOG_TYPE.HA_FAILBACK_SUCCEEDED);
            RefreshLanguage(LOG_TYPE.HA_FAILBACK_FAILED);
            RefreshLanguage(LOG_TYPE.HA_ACTIVE_CLIENT_ENABLED);
            RefreshLanguage(LOG_TYPE.HA_ACTIVE_CLIENT_DISABLED);
            RefreshLanguage(LOG_TYPE.HA_STANDBY_CLIENT_ENABLED);
            RefreshLanguage(LOG_TYPE.HA_STANDBY_CLIENT_DISABLED);
            RefreshLanguage(LOG_TYPE.HA_ACTIVE_CLIENT_RECOVERY_REQUEST);
            RefreshLanguage(LOG_TYPE.HA_ACTIVE_CLIENT_RECOVERY_SUCCEEDED);
            RefreshLanguage(LOG_TYPE.HA_ACTIVE_CLIENT_RECOVERY_FAILED_BY_DISCONNECTED);
            RefreshLanguage(LOG_TYPE.HA_ACTIVE_CLIENT_RECOVERY_FAILED_BY_DISK_FULL);
            RefreshLanguage(LOG_TYPE.HA_ACTIVE_CLIENT_RECOVERY_FAILED_BY_NO_RESPONSE);
            RefreshLanguage(LOG_TYPE.HA_ACTIVE_CLIENT_RECOVERY_FAILED_BY_USER_CANCEL);
            RefreshLanguage(LOG_TYPE.HA_STANDBY_CLIENT_RECOVERY_RESPONSE);
            RefreshLanguage(LOG_TYPE.HA_STANDBY_CLIENT_RECOVERY_FAILED_BY_DISCONNECCTED);
            RefreshLanguage(LOG_TYPE.HA_STANDBY_CLIENT_RECOVERY_STOPPED_BY_USER_CANCEL);
            RefreshLanguage(LOG_TYPE.HA_STANDBY_CLIENT_RECOVERY_FAILED_BY_NOT_EXIST_FILE);
            RefreshLanguage(LOG_TYPE.HA_NO_SETTING_RESTORE_DISK);
            RefreshLanguage(LOG_TYPE.HA_RECOVERY_FAIL);
            RefreshLanguage(LOG_TYPE.ACCESS_CONTROL);
            RefreshLanguage(LOG_TYPE.AC_INPUT_SIGNAL_OCCURED);
            RefreshLanguage(LOG_TYPE.AC_INPUT_SIGNAL_RELEASED);
            RefreshLanguage(LOG_TYPE.AC_SYSTEM_SETUP_MODE);
            RefreshLanguage(LOG_TYPE.AC_INPUT_DISCONNECTED);
            RefreshLanguage(LOG_TYPE.AC_ACCESS_GRANTED);
            RefreshLanguage(LOG_TYPE.AC_ACCESS_DENIED);
            RefreshLanguage(LOG_TYPE.AC_INVALID_TIME_SCHEDULE);
            RefreshLanguage(LOG_TYPE.AC_ANTIPASS_BACK_ENTRY);
            RefreshLanguage(LOG_TYPE.AC_ANTIPASS_BACK_EXIT);
            RefreshLanguage(LOG_TYPE.AC_INVALID_PASSWORD);
            RefreshLanguage(LOG_TYPE.AC_ACCESS_DOOR_ERROR);
            RefreshLanguage(LOG_TYPE.AC_BIOMETRIC_ERROR);
            RefreshLanguage(LOG_TYPE.AC_DURESS_ALARM);
            RefreshLanguage(LOG_TYPE.AC_ARM);
            RefreshLanguage(LOG_TYPE.AC_DISARM);
            RefreshLanguage(LOG_TYPE.AC_OVERTIME_DOOR_OPENED);
            RefreshLanguage(LOG_TYPE.AC_OVERTIME_DOOR_CLOSED);
            RefreshLanguage(LOG_TYPE.AC_FORCED_DOOR_OPENED);
            RefreshLanguage(LOG_TYPE.AC_2Men_TIME);
            RefreshLanguage(LOG_TYPE.AC_ACCESS_TRIAL_WHILE_ARMED);
            RefreshLanguage(LOG_TYPE.AC_IO_STATUS_CHANGE);
            RefreshLanguage(LOG_TYPE.WAC_TAMPERSWITCH_SIGNAL_OCCURED);
            RefreshLanguage(LOG_TYPE.WAC_TAMPERSWITCH_SIGNAL_RELEASED);
            RefreshLanguage(LOG_TYPE.WAC_TAMPERSWITCH_ALARM_OCCURED);
            RefreshLanguage(LOG_TYPE.WAC_TAMPERSWITCH_ALARM_CLEARED);
            RefreshLanguage(LOG_TYPE.WAC_FAILURE_SIGNAL_OCCURED);
            RefreshLanguage(LOG_TYPE.WAC_FAILURE_SIGNAL_RELEASED);
            RefreshLanguage(LOG_TYPE.WAC_FAILURE_ALARM_OCCURED);
            RefreshLanguage(LOG_TYPE.WAC_FAILURE_ALARM_CLEARED);
            RefreshLanguage(LOG_TYPE.WAC_BATTERY_FAILURE_SIGNAL_OCCURED);
            RefreshLanguage(LOG_TYPE.WAC_BATTERY_FAILURE_SIGNAL_RELEASED);
            RefreshLanguage(LOG_TYPE.WAC_BATTERY_FAILURE_ALARM_OCCURED);
            RefreshLanguage(LOG_TYPE.WAC_BATTERY_FAILURE_ALARM_CLEARED);
            RefreshLanguage(LOG_TYPE.WAC_ACESS_CONTROL_DEVICE_CONNECTED);
            RefreshLanguage(LOG_TYPE.WAC_ACESS_CONTROL_DEVICE_DISCONNECTED);
            RefreshLanguage(LOG_TYPE.WAC_INPUT_POINT_ALARM_CLEARED);
            RefreshLanguage(LOG_TYPE.WAC_GRANT_ACCESS_EXTENDED);
            RefreshLanguage(LOG_TYPE.WAC_GRANT_ELEVATOR_ACCESS);
            RefreshLanguage(LOG_TYPE.WAC_DENY_ACCESS_UNKNOWN_READER);
            RefreshLanguage(LOG_TYPE.WAC_DENY_ACCESS_CARDORPIN_DELETED);
            RefreshLanguage(LOG_TYPE.WAC_DENY_ACCESS_DOOR_GROUP_OR_SCHEDULE_NOT_CONFIGURED);
            RefreshLanguage(LOG_TYPE.WAC_DENY_ACCESS_CARD_NOT_ACTIVE);
            RefreshLanguage(LOG_TYPE.WAC_ANTIPASSBACK_VIOLATED);
            RefreshLanguage(LOG_TYPE.WAC_REX_SWITCH_SIGNAL_OCCURED);
            RefreshLanguage(LOG_TYPE.WAC_REX_SWITCH_SIGNAL_RELEASED);
            RefreshLanguage(LOG_TYPE.WAC_REX_SWITCH_ALARAM_OCCURED);
            RefreshLanguage(LOG_TYPE.WAC_REX_SWITCH_ALARAM_CLEARED);
            RefreshLanguage(LOG_TYPE.WAC_DOOR_SWITCH_SIGNAL_OCCURED);
            RefreshLanguage(LOG_TYPE.WAC_DOOR_SWITCH_SIGNAL_RELEASED);
            RefreshLanguage(LOG_TYPE.WAC_DOOR_SWITCH_ALARAM_OCCURED);
            RefreshLanguage(LOG_TYPE.WAC_DOOR_SWITCH_ALARAM_CLEARED);
            RefreshLanguage(LOG_TYPE.WAC_DOOR_FORCED_ALARAM_RELEASED);
            RefreshLanguage(LOG_TYPE.AC_DOOR);
            // INTRUSION_DETECT refreshes to its localized name and, with the default flag true, to
            // the empty description from the fallback.
            RefreshLanguage(LOG_TYPE.INTRUSION_DETECT);
            RefreshLanguage(LOG_TYPE.ID_BURGLARY_ALARM);
            //12.05.07 INTERCOM 이벤트 추가
            RefreshLanguage(LOG_TYPE.STENTOFON);
            // The intercom types are refreshed in a different order from Init. Their texts are
            // literals, so the effect is to reset edited names and, while the flag is true, edited
            // descriptions.
            RefreshLanguage(LOG_TYPE.STNT_STATION_BUSY);
            RefreshLanguage(LOG_TYPE.STNT_CALL_REQUEST);
            RefreshLanguage(LOG_TYPE.STNT_CALL_CONNECT);
            RefreshLanguage(LOG_TYPE.STNT_CALL_DISCONNECT);
            RefreshLanguage(LOG_TYPE.STNT_STATION_FREE);
            RefreshLanguage(LOG_TYPE.STNT_IO_STATUS_CHANGE);
            // The VA zone entries refresh to their literal names, and their descriptions become ""
            // while the default flag is true.
            RefreshLanguage(LOG_TYPE.VA_ZONE_DWELLTIME); // VA V300
            RefreshLanguage(LOG_TYPE.VA_ZONE_OCCUPANCY); // VA V300
            // EPOS and EPOS_OCCUR both refresh to "EPOS" as the name, replacing any name set by
            // Update.
            RefreshLanguage(LOG_TYPE.EPOS);
            RefreshLanguage(LOG_TYPE.EPOS_OCCUR);


            // The analytics and fog types are refreshed last. Their place in this list has no
            // effect, because each call is independent of the others.
            RefreshLanguage(LOG_TYPE.IV_INTRUSION);
            // Two calls share this line, and the explosion refresh runs right after IV_LOITERING
            // like any other call.
            RefreshLanguage(LOG_TYPE.IV_LOITERING); RefreshLanguage(LOG_TYPE.AUDIO_ANALYTICS_EXPLOSION);
            RefreshLanguage(LOG_TYPE.AUDIO_ANALYTICS_GLASSBREACK);
            RefreshLanguage(LOG_TYPE.AUDIO_ANALYTICS_GUNSHOT);
            RefreshLanguage(LOG_TYPE.AUDIO_ANALYTICS_SCREAM); // audio 추가 2014-05-06
            // FOG_DETECTION refreshes both fields from IDS_CMS_FOG_DETECTION.
            RefreshLanguage(LOG_TYPE.FOG_DETECTION); // 박무감지/과속감지 2014-05-08



        }
        /// <summary>
        /// Re-localizes one entry and returns false if the type is not in the table. The name is
        /// always overwritten with the default, so any name set through Update is lost here.
        /// </summary>
        public bool RefreshLanguage(LOG_TYPE nLogType)
        {
            // Starts as null so the variable has a value before the lookup. TryGetValue overwrites
            // it either way.
            EventInfo info = null;

            // The lock covers the lookup and both writes, so no Update or Delete on this table can
            // run between them. The language lookups in GetDefaultEventName and
            // GetDefaultEventDescription also run while the lock is held.
            lock (m_lstEventInfo)
            {
                // On a miss, TryGetValue sets info to null, which the next check relies on.
                m_lstEventInfo.TryGetValue(nLogType, out info);

                // A missing type is one that Init did not add or Delete removed. Nothing is
                // written in that case.
                if (info == null)
                    return false;

                // For a type whose default name is "", such as LOG_IN, this leaves m_strName empty
                // after every refresh, whatever Update stored.
                info.m_strName = GetDefaultEventName(nLogType);

                // A description edited by the user is kept only while the default flag is false.
                // Update is what clears or sets that flag.
                if (info.m_bDefaultDescription == true)
                    info.m_strDescription = GetDefaultEventDescription(nLogType);
            }

            // True means the entry existed and its name was rewritten. It does not tell whether
            // the description changed too.
            return true;
        }

        /// <summary>
        /// Removes all entries. Init calls this before repopulating the table.
        /// </summary>
        public void Clear()
        {
            // Clearing drops the table's references only. EventInfo objects already handed out by
            // Get or GetList still exist for their holders but are no longer reachable through
            // this table.
            lock (m_lstEventInfo)
                m_lstEventInfo.Clear();
        }

        /// <summary>
        /// Returns the stored instance itself, not a copy. A caller that changes its fields changes
        /// the table, outside the lock. Returns null when the type is absent.
        /// </summary>
        public EventInfo Get(LOG_TYPE nLogType)
        {
            EventInfo info = null;

            lock (m_lstEventInfo)
            {
                // TryGetValue leaves info null for a missing key, so control falls through to the
                // null return after the lock is released. For example, after Init alone,
                // Get(LOG_TYPE.STERILE_ZONE) returns null.
                m_lstEventInfo.TryGetValue(nLogType, out info);

                // Returning inside the lock block releases the lock on the way out.
                if (info != null)
                    return info;
            }

            return null;
        }

        /// <summary>
        /// Returns a new list in enum key order. The list is a snapshot, but its elements are the
        /// same live EventInfo objects.
        /// </summary>
        public List<EventInfo> GetList()
        {
            // ToList runs inside the lock, so enumeration of the SortedList finishes before
            // another thread can Add or Delete. A lazy query enumerated after the lock was
            // released could meet a list changed in the middle of the enumeration and throw.
            lock (m_lstEventInfo)
                return m_lstEventInfo.Select(kv => kv.Value).ToList();
        }

        /// <summary>
        /// Filters by unit category and keeps enum key order. An unknown category gives an empty
        /// list, never null.
        /// </summary>
        public List<EventInfo> GetList(UNIT_TYPE nUnitType)
        {
            // The filter compares m_nUnitType, which only the Add overloads set and Update leaves
            // alone, so an entry's category is fixed until it is deleted and added again. For
            // example, after Init, GetList(UNIT_TYPE.HA_SERVER) returns HIGH_AVAILABILITY and the
            // HA_ rows.
            lock (m_lstEventInfo)
                return m_lstEventInfo.Where(kv => kv.Value.m_nUnitType == nUnitType).Select(kv => kv.Value).ToList();
        }

        /// <summary>
        /// Adds a built-in entry whose name and description come from the current language. It
        /// always sets the default-description flag to true and the external key to "". Returns
        /// false, leaving the existing entry untouched, if the type is already present.
        /// </summary>
        public bool Add(LOG_TYPE nLogType, UNIT_TYPE nUnitType, EVENT_USE_TYPE nUseType, int nPriority, Color color, bool bEventAction, bool bExternal, bool bDisplay)
        {
            EventInfo info = null;

            lock (m_lstEventInfo)
            {
                m_lstEventInfo.TryGetValue(nLogType, out info);

                // Checking first keeps the call from reaching SortedList.Add with an existing key,
                // which would throw ArgumentException. Here a duplicate only returns false.
                if (info != null)
                    return false;

                // Both texts are read under the lock. A language switch between these two calls
                // could mix languages within the entry until the next refresh.
                string strName = GetDefaultEventName(nLogType);
                string strDescription = GetDefaultEventDescription(nLogType);
                // Because the flag is true, RefreshLanguage keeps this description in step with
                // the language until Update stores false.
                info = new EventInfo(nLogType, nUnitType, nUseType, nPriority, color, strName, strDescription, true, "", bEventAction, bExternal, bDisplay);

                m_lstEventInfo.Add(nLogType, info);
            }
            return true;
        }

        /// <summary>
        /// Adds an entry with caller-supplied texts and flags. A duplicate type returns false and
        /// does not replace the existing entry.
        /// </summary>
        public bool Add(LOG_TYPE nLogType, UNIT_TYPE nUnitType, EVENT_USE_TYPE nUseType, int nPriority, Color color, string strName, string strDescription, bool bDefaultDescription, string strExtKey, bool bEventAction, bool bExternal, bool bDisplay)
        {
            EventInfo info = null;

            lock (m_lstEventInfo)
            {
                m_lstEventInfo.TryGetValue(nLogType, out info);

                // As in the other Add overloads, the existing entry wins and the new values are
                // discarded. Update is the method for changing an entry that is already present.
                if (info != null)
                    return false;

                // The texts are stored exactly as given. Passing bDefaultDescription as true lets
                // the next RefreshLanguage replace strDescription with the localized default, and
                // that call replaces the name in any case.
                info = new EventInfo(nLogType, nUnitType, nUseType, nPriority, color, strName, strDescription, bDefaultDescription, strExtKey, bEventAction, bExternal, bDisplay);

                m_lstEventInfo.Add(nLogType, info);
            }
            return true;
        }

        /// <summary>
        /// Stores the given object by reference, keyed by its own log type. A null argument throws
        /// NullReferenceException when m_nLogType is read. A duplicate type returns false.
        /// </summary>
        public bool Add(EventInfo evtInfo)
        {
            EventInfo info = null;

            lock (m_lstEventInfo)
            {
                // The key is read from the object, so two EventInfo instances with the same
                // m_nLogType cannot both be stored, and the second call returns false.
                m_lstEventInfo.TryGetValue(evtInfo.m_nLogType, out info);

                if (info != null)
                    return false;

                // The caller keeps its reference to the stored object, so later changes it makes
                // to evtInfo's fields show up in the table without going through Update or the
                // lock.
                m_lstEventInfo.Add(evtInfo.m_nLogType, evtInfo);
            }
            return true;
        }

        /// <summary>
        /// Changes only the user-editable fields. The unit category, event action, external and
        /// display flags stay as they were added. Returns false if the type is absent.
        /// </summary>
        public bool Update(LOG_TYPE nLogType, EVENT_USE_TYPE nUseType, int nPriority, Color color, string strName, string strDescription, bool bDefaultDescription, string strExtKey)
        {
            EventInfo info = null;

            lock (m_lstEventInfo)
            {
                m_lstEventInfo.TryGetValue(nLogType, out info);

                // A missing type returns false without creating an entry, so Update cannot be used
                // to add one.
                if (info == null)
                    return false;

                // All seven fields are written under one lock, so any reader that also takes the
                // lock sees either all old or all new values. A reader using an instance it got
                // earlier from Get reads without the lock and could see a mix.
                info.m_nUseType = nUseType;
                info.m_nPriority = nPriority;
                info.m_Color = color;
                // The name written here lasts only until the next RefreshLanguage, which replaces
                // it with the default name.
                info.m_strName = strName;
                info.m_strDescription = strDescription;
                // Setting this to true makes the next RefreshLanguage replace strDescription with
                // the localized default.
                info.m_bDefaultDescription = bDefaultDescription;
                // m_strExtKey is set only when an entry is added and here, and RefreshLanguage
                // never touches it.
                info.m_strExtKey = strExtKey;
            }
            return true;
        }

        /// <summary>
        /// Returns false when the type is not present. RefreshLanguage and Get then treat the
        /// removed type as absent until it is added again.
        /// </summary>
        public bool Delete(LOG_TYPE nLogType)
        {
            EventInfo info = null;

            lock (m_lstEventInfo)
            {
                m_lstEventInfo.TryGetValue(nLogType, out info);

                // A missing type returns false with nothing changed.
                if (info == null)
                    return false;

                // Remove drops the entry from the table, but a caller still holding the EventInfo
                // from Get or GetList can keep reading and writing it. Those changes no longer
                // reach the table.
                m_lstEventInfo.Remove(nLogType);
            }
            return true;
        }
    }

}
