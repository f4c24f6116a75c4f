/*
 * Converts a set of per-source daily schedules into six 24-slot hour grids for one weekday, and
 * exposes each slot as a boolean property that a view can bind to. The constructor creates all six
 * grids with every slot unset. It then walks the incoming schedules by position, picks a grid for
 * each one by its index, and marks every hour that each time range touches. After construction the
 * grids are the only state; each HourN property reads or writes one cell and then raises a change
 * notification through the ObservableObject base. Two read-only properties derive a short day
 * label and a text brush from the stored day.
 */
using ConfigurationManager.Infrastructure;
using System.Linq;
using System.Windows.Media;

namespace ConfigurationManager.Model
{
    /// <summary>
    /// Each instance covers a single day. All six grids use the same index convention, taken from
    /// the Hour part of the schedule times: cell h covers clock hour h, so index 0 is the first
    /// hour after midnight and index 23 is the last hour of the day.
    /// </summary>
    public class DailyRecordSchedule : ObservableObject
    {
        /// <summary>
        /// Declared Sunday first, so Sunday is 0 and Saturday is 6, the same numeric values
        /// System.DayOfWeek uses; an integer cast between the two keeps the day. A value outside
        /// 0–6 can still be stored through a cast, and it falls through to the empty label and the
        /// black brush below.
        /// </summary>
        public enum NameOfDay
        {
            Sunday,
            Monday,
            Tuesday,
            Wednesday,
            Thursday,
            Friday,
            Saturday
        }

        #region Field

        /// <summary>
        /// Public and writable, but assigning it raises no change notification, so listeners of
        /// DayOfWeek and ColorOfDay are not told when it changes.
        /// </summary>
        public NameOfDay nameOfDay;

        /// <summary>
        /// Filled from the entry at position 0 of the constructor's input. Each of these six grids
        /// holds exactly 24 flags after construction, and the null initialisers are replaced before
        /// any property can be read. Every HourN accessor indexes its grid directly, so a grid
        /// shorter than 24 would make the higher-hour properties throw IndexOutOfRangeException.
        /// </summary>
        protected bool[] motionDailyScheduleInfo = null;
        /// <summary>
        /// Filled from the entry at position 1 of the constructor's input.
        /// </summary>
        protected bool[] sensorDailyScheduleInfo = null;
        /// <summary>
        /// Filled from the entry at position 2 of the constructor's input.
        /// </summary>
        protected bool[] videoLossDailyScheduleInfo = null;
        /// <summary>
        /// Filled from the entry at position 3 of the constructor's input.
        /// </summary>
        protected bool[] vaDailyScheduleInfo = null;
        /// <summary>
        /// Filled from the entry at position 4 of the constructor's input.
        /// </summary>
        protected bool[] audioDailyScheduleInfo = null;
        /// <summary>
        /// Filled from the entry at position 5, the last position the constructor maps to a grid.
        /// </summary>
        protected bool[] continuousDailyScheduleInfo = null;

        #endregion

        #region Constructor

        /// <summary>
        /// The position of each entry in dailyScheduleInfos decides which grid it fills; nothing
        /// inside the entry does. An empty array leaves all 144 flags false. A shorter array fills
        /// only the leading grids, so two entries fill motion and sensor and leave the other four
        /// all false. A null array throws NullReferenceException when Length is read.
        /// </summary>
        public DailyRecordSchedule(CommonLib.Channels.ScheduleInfo.DailySchedule[] dailyScheduleInfos, NameOfDay nameOfDay)
        {


            // Only stored here. None of the grid-building work below depends on which day this is.
            this.nameOfDay = nameOfDay;

            // All six grids start unset, so any hour no schedule item covers, and any grid whose
            // entry is absent from the input, reads as false.
            motionDailyScheduleInfo = Enumerable.Repeat(false, 24).ToArray();
            sensorDailyScheduleInfo = Enumerable.Repeat(false, 24).ToArray();
            videoLossDailyScheduleInfo = Enumerable.Repeat(false, 24).ToArray();
            vaDailyScheduleInfo = Enumerable.Repeat(false, 24).ToArray();
            audioDailyScheduleInfo = Enumerable.Repeat(false, 24).ToArray();
            continuousDailyScheduleInfo = Enumerable.Repeat(false, 24).ToArray();

            // Loops by index rather than foreach because the index itself selects the target grid.
            for (int i = 0; i < dailyScheduleInfos.Length; i++)
            {
                // Starts as a fresh local array so the variable is never null. For an entry at
                // position 6 or later, none of the branches below match. Its hours are then
                // written into this local array, which is dropped at the end of the iteration, so
                // no property changes.
                bool[] targetArray = Enumerable.Repeat(false, 24).ToArray();
                // Each branch assigns a reference to the chosen field, not a copy, so writes
                // through targetArray land directly in that grid.
                if (i == 0)
                {
                    targetArray = motionDailyScheduleInfo;
                }
                else if (i == 1)
                {
                    targetArray = sensorDailyScheduleInfo;
                }
                else if (i == 2)
                {
                    targetArray = videoLossDailyScheduleInfo;
                }
                else if (i == 3)
                {
                    targetArray = vaDailyScheduleInfo;
                }
                else if (i == 4)
                {
                    targetArray = audioDailyScheduleInfo;
                }
                else if (i == 5)
                {
                    targetArray = continuousDailyScheduleInfo;
                }

                // Items within one entry may overlap or repeat. Marking only ever sets flags to
                // true, so the grid ends up as the union of all the items' hour spans, whatever
                // their order. A null m_lstSchedule in any entry throws NullReferenceException,
                // and later entries are never read.
                foreach (CommonLib.Channels.ScheduleInfo.DailySchedule.DailyScheduleItem item in dailyScheduleInfos[i].m_lstSchedule)
                {
                    // Only the hour part is used and minutes are ignored, so an item starting at
                    // 08:45 still marks hour 8.
                    int startHour = item.StartTime.Hour;
                    // Adding one turns the end hour into an exclusive bound for the loop, so the
                    // end hour itself is marked. For example, 08:30 to 10:15 gives startHour 8 and
                    // endHour 11, so cells 8, 9 and 10 become true. A range of 09:00 to 10:00 also
                    // marks cell 10, because the end's minutes are not considered.
                    int endHour = item.EndTime.Hour + 1;

                    // If EndTime.Hour is earlier than StartTime.Hour, as in 22:00 to 02:00, then
                    // endHour 3 is not above startHour 22 and the item marks nothing. An end hour
                    // of 23 gives endHour 24, which stops the loop just after the last cell. Any
                    // hour outside 0–23 would index past the grid and throw
                    // IndexOutOfRangeException.
                    for (int j = startHour; j < endHour; j++)
                    {
                        // Cells are only set here, never cleared, so a cell already true from an
                        // earlier item stays true.
                        targetArray[j] = true;
                    }
                }
            }
        }

        #endregion

        #region Property

        /// <summary>
        /// Maps each declared day to its three-letter label, for example Sunday to Sun and Thursday
        /// to Thu. The trailing string.Empty is reached only for a value outside the seven declared
        /// names, such as (NameOfDay)7. The label is computed on every read, so it always reflects
        /// the field's current value, even though no notification announces a change.
        /// </summary>
        public string DayOfWeek
        {
            get
            {
                return nameOfDay == NameOfDay.Monday ? "Mon" :
                    nameOfDay == NameOfDay.Tuesday ? "Tue" :
                    nameOfDay == NameOfDay.Wednesday ? "Wed" :
                    nameOfDay == NameOfDay.Thursday ? "Thu" :
                    nameOfDay == NameOfDay.Friday ? "Fri" :
                    nameOfDay == NameOfDay.Saturday ? "Sat" :
                    nameOfDay == NameOfDay.Sunday ? "Sun" : string.Empty;
            }
        }

        /// <summary>
        /// Sunday is painted red and Saturday blue. Every other value, including an undeclared one,
        /// falls to black. Like DayOfWeek, it is computed from nameOfDay on each read and keeps no
        /// cached state.
        /// </summary>
        public Brush ColorOfDay
        {
            get { return nameOfDay == NameOfDay.Sunday ? Brushes.Red : nameOfDay == NameOfDay.Saturday ? Brushes.Blue : Brushes.Black; }
        }

        /// <summary>
        /// Each HourN property reads cell N of its grid. Its setter writes cell N and then raises
        /// PropertyChanged with the property's own name as a string literal. The literal must match
        /// the property name exactly, so renaming a property means editing its literal as well. The
        /// event is raised even when the new value equals the old one.
        /// </summary>
        public bool MotionHour0
        {
            get { return motionDailyScheduleInfo[0]; }
            set
            {
                // Writes straight into the grid array, so every later read of this property, and
                // any code reading motionDailyScheduleInfo, sees the new value.
                motionDailyScheduleInfo[0] = value;
                // Raised after the write, so a listener that reads MotionHour0 in its handler
                // already sees the updated flag.
                RaisePropertyChanged("MotionHour0");
            }
        }

        public bool MotionHour1
        {
            get { return motionDailyScheduleInfo[1]; }
            set
            {
                motionDailyScheduleInfo[1] = value;
                RaisePropertyChanged("MotionHour1");
            }
        }

        public bool MotionHour2
        {
            get { return motionDailyScheduleInfo[2]; }
            set
            {
                motionDailyScheduleInfo[2] = value;
                RaisePropertyChanged("MotionHour2");
            }
        }

        public bool MotionHour3
        {
            get { return motionDailyScheduleInfo[3]; }
            set
            {
                motionDailyScheduleInfo[3] = value;
                RaisePropertyChanged("MotionHour3");
            }
        }

        public bool MotionHour4
        {
            get { return motionDailyScheduleInfo[4]; }
            set
            {
                motionDailyScheduleInfo[4] = value;
                RaisePropertyChanged("MotionHour4");
            }
        }

        public bool MotionHour5
        {
            get { return motionDailyScheduleInfo[5]; }
            set
            {
                motionDailyScheduleInfo[5] = value;
                RaisePropertyChanged("MotionHour5");
            }
        }

        public bool MotionHour6
        {
            get { return motionDailyScheduleInfo[6]; }
            set
            {
                motionDailyScheduleInfo[6] = value;
                RaisePropertyChanged("MotionHour6");
            }
        }

        public bool MotionHour7
        {
            get { return motionDailyScheduleInfo[7]; }
            set
            {
                motionDailyScheduleInfo[7] = value;
                RaisePropertyChanged("MotionHour7");
            }
        }

        /// <summary>
        /// For example, an input item from 08:00 to 08:59 marks only this cell: startHour 8 and
        /// endHour 9 allow exactly one loop pass.
        /// </summary>
        public bool MotionHour8
        {
            get { return motionDailyScheduleInfo[8]; }
            set
            {
                motionDailyScheduleInfo[8] = value;
                RaisePropertyChanged("MotionHour8");
            }
        }

        public bool MotionHour9
        {
            get { return motionDailyScheduleInfo[9]; }
            set
            {
                motionDailyScheduleInfo[9] = value;
                RaisePropertyChanged("MotionHour9");
            }
        }

        public bool MotionHour10
        {
            get { return motionDailyScheduleInfo[10]; }
            set
            {
                motionDailyScheduleInfo[10] = value;
                RaisePropertyChanged("MotionHour10");
            }
        }

        public bool MotionHour11
        {
            get { return motionDailyScheduleInfo[11]; }
            set
            {
                motionDailyScheduleInfo[11] = value;
                RaisePropertyChanged("MotionHour11");
            }
        }

        /// <summary>
        /// Setting this to false clears hour 12 and leaves the neighbouring cells alone. The grid
        /// keeps no link to the schedule items it was built from, so the original ranges cannot be
        /// recovered from it afterwards.
        /// </summary>
        public bool MotionHour12
        {
            get { return motionDailyScheduleInfo[12]; }
            set
            {
                motionDailyScheduleInfo[12] = value;
                RaisePropertyChanged("MotionHour12");
            }
        }

        public bool MotionHour13
        {
            get { return motionDailyScheduleInfo[13]; }
            set
            {
                motionDailyScheduleInfo[13] = value;
                RaisePropertyChanged("MotionHour13");
            }
        }

        public bool MotionHour14
        {
            get { return motionDailyScheduleInfo[14]; }
            set
            {
                motionDailyScheduleInfo[14] = value;
                RaisePropertyChanged("MotionHour14");
            }
        }

        public bool MotionHour15
        {
            get { return motionDailyScheduleInfo[15]; }
            set
            {
                motionDailyScheduleInfo[15] = value;
                RaisePropertyChanged("MotionHour15");
            }
        }

        public bool MotionHour16
        {
            get { return motionDailyScheduleInfo[16]; }
            set
            {
                motionDailyScheduleInfo[16] = value;
                RaisePropertyChanged("MotionHour16");
            }
        }

        public bool MotionHour17
        {
            get { return motionDailyScheduleInfo[17]; }
            set
            {
                motionDailyScheduleInfo[17] = value;
                RaisePropertyChanged("MotionHour17");
            }
        }

        public bool MotionHour18
        {
            get { return motionDailyScheduleInfo[18]; }
            set
            {
                motionDailyScheduleInfo[18] = value;
                RaisePropertyChanged("MotionHour18");
            }
        }

        public bool MotionHour19
        {
            get { return motionDailyScheduleInfo[19]; }
            set
            {
                motionDailyScheduleInfo[19] = value;
                RaisePropertyChanged("MotionHour19");
            }
        }

        public bool MotionHour20
        {
            get { return motionDailyScheduleInfo[20]; }
            set
            {
                motionDailyScheduleInfo[20] = value;
                RaisePropertyChanged("MotionHour20");
            }
        }

        public bool MotionHour21
        {
            get { return motionDailyScheduleInfo[21]; }
            set
            {
                motionDailyScheduleInfo[21] = value;
                RaisePropertyChanged("MotionHour21");
            }
        }

        public bool MotionHour22
        {
            get { return motionDailyScheduleInfo[22]; }
            set
            {
                motionDailyScheduleInfo[22] = value;
                RaisePropertyChanged("MotionHour22");
            }
        }

        /// <summary>
        /// Cell 23 is reached when an item's EndTime.Hour is 23, where endHour becomes 24. It is
        /// the last valid index, so this is the highest hour any motion item can mark.
        /// </summary>
        public bool MotionHour23
        {
            get { return motionDailyScheduleInfo[23]; }
            set
            {
                motionDailyScheduleInfo[23] = value;
                RaisePropertyChanged("MotionHour23");
            }
        }

        /// <summary>
        /// If the input holds fewer than two entries, every SensorHourN reads false until one of
        /// the setters changes it.
        /// </summary>
        public bool SensorHour0
        {
            get { return sensorDailyScheduleInfo[0]; }
            set
            {
                sensorDailyScheduleInfo[0] = value;
                RaisePropertyChanged("SensorHour0");
            }
        }

        public bool SensorHour1
        {
            get { return sensorDailyScheduleInfo[1]; }
            set
            {
                sensorDailyScheduleInfo[1] = value;
                RaisePropertyChanged("SensorHour1");
            }
        }

        public bool SensorHour2
        {
            get { return sensorDailyScheduleInfo[2]; }
            set
            {
                sensorDailyScheduleInfo[2] = value;
                RaisePropertyChanged("SensorHour2");
            }
        }

        public bool SensorHour3
        {
            get { return sensorDailyScheduleInfo[3]; }
            set
            {
                sensorDailyScheduleInfo[3] = value;
                RaisePropertyChanged("SensorHour3");
            }
        }

        public bool SensorHour4
        {
            get { return sensorDailyScheduleInfo[4]; }
            set
            {
                sensorDailyScheduleInfo[4] = value;
                RaisePropertyChanged("SensorHour4");
            }
        }

        /// <summary>
        /// For example, an item from 03:00 to 05:30 gives startHour 3 and endHour 6, so
        /// SensorHour3, SensorHour4 and this property read true while SensorHour6 stays false.
        /// </summary>
        public bool SensorHour5
        {
            get { return sensorDailyScheduleInfo[5]; }
            set
            {
                sensorDailyScheduleInfo[5] = value;
                RaisePropertyChanged("SensorHour5");
            }
        }

        public bool SensorHour6
        {
            get { return sensorDailyScheduleInfo[6]; }
            set
            {
                sensorDailyScheduleInfo[6] = value;
                RaisePropertyChanged("SensorHour6");
            }
        }

        public bool SensorHour7
        {
            get { return sensorDailyScheduleInfo[7]; }
            set
            {
                sensorDailyScheduleInfo[7] = value;
                RaisePropertyChanged("SensorHour7");
            }
        }

        public bool SensorHour8
        {
            get { return sensorDailyScheduleInfo[8]; }
            set
            {
                sensorDailyScheduleInfo[8] = value;
                RaisePropertyChanged("SensorHour8");
            }
        }

        public bool SensorHour9
        {
            get { return sensorDailyScheduleInfo[9]; }
            set
            {
                sensorDailyScheduleInfo[9] = value;
                RaisePropertyChanged("SensorHour9");
            }
        }

        public bool SensorHour10
        {
            get { return sensorDailyScheduleInfo[10]; }
            set
            {
                sensorDailyScheduleInfo[10] = value;
                RaisePropertyChanged("SensorHour10");
            }
        }

        public bool SensorHour11
        {
            get { return sensorDailyScheduleInfo[11]; }
            set
            {
                sensorDailyScheduleInfo[11] = value;
                RaisePropertyChanged("SensorHour11");
            }
        }

        public bool SensorHour12
        {
            get { return sensorDailyScheduleInfo[12]; }
            set
            {
                sensorDailyScheduleInfo[12] = value;
                RaisePropertyChanged("SensorHour12");
            }
        }

        public bool SensorHour13
        {
            get { return sensorDailyScheduleInfo[13]; }
            set
            {
                sensorDailyScheduleInfo[13] = value;
                RaisePropertyChanged("SensorHour13");
            }
        }

        public bool SensorHour14
        {
            get { return sensorDailyScheduleInfo[14]; }
            set
            {
                sensorDailyScheduleInfo[14] = value;
                RaisePropertyChanged("SensorHour14");
            }
        }

        public bool SensorHour15
        {
            get { return sensorDailyScheduleInfo[15]; }
            set
            {
                sensorDailyScheduleInfo[15] = value;
                RaisePropertyChanged("SensorHour15");
            }
        }

        public bool SensorHour16
        {
            get { return sensorDailyScheduleInfo[16]; }
            set
            {
                sensorDailyScheduleInfo[16] = value;
                RaisePropertyChanged("SensorHour16");
            }
        }

        /// <summary>
        /// A setter call here changes only sensorDailyScheduleInfo[17]; the same hour in the other
        /// five grids is independent and keeps its own value.
        /// </summary>
        public bool SensorHour17
        {
            get { return sensorDailyScheduleInfo[17]; }
            set
            {
                sensorDailyScheduleInfo[17] = value;
                RaisePropertyChanged("SensorHour17");
            }
        }

        public bool SensorHour18
        {
            get { return sensorDailyScheduleInfo[18]; }
            set
            {
                sensorDailyScheduleInfo[18] = value;
                RaisePropertyChanged("SensorHour18");
            }
        }

        public bool SensorHour19
        {
            get { return sensorDailyScheduleInfo[19]; }
            set
            {
                sensorDailyScheduleInfo[19] = value;
                RaisePropertyChanged("SensorHour19");
            }
        }

        public bool SensorHour20
        {
            get { return sensorDailyScheduleInfo[20]; }
            set
            {
                sensorDailyScheduleInfo[20] = value;
                RaisePropertyChanged("SensorHour20");
            }
        }

        public bool SensorHour21
        {
            get { return sensorDailyScheduleInfo[21]; }
            set
            {
                sensorDailyScheduleInfo[21] = value;
                RaisePropertyChanged("SensorHour21");
            }
        }

        public bool SensorHour22
        {
            get { return sensorDailyScheduleInfo[22]; }
            set
            {
                sensorDailyScheduleInfo[22] = value;
                RaisePropertyChanged("SensorHour22");
            }
        }

        public bool SensorHour23
        {
            get { return sensorDailyScheduleInfo[23]; }
            set
            {
                sensorDailyScheduleInfo[23] = value;
                RaisePropertyChanged("SensorHour23");
            }
        }

        /// <summary>
        /// An item from 00:00 to 00:00 still marks this cell: startHour 0 and endHour 1 give one
        /// pass, so even a zero-length range counts as a whole hour.
        /// </summary>
        public bool VideoLossHour0
        {
            get { return videoLossDailyScheduleInfo[0]; }
            set
            {
                videoLossDailyScheduleInfo[0] = value;
                RaisePropertyChanged("VideoLossHour0");
            }
        }

        public bool VideoLossHour1
        {
            get { return videoLossDailyScheduleInfo[1]; }
            set
            {
                videoLossDailyScheduleInfo[1] = value;
                RaisePropertyChanged("VideoLossHour1");
            }
        }

        public bool VideoLossHour2
        {
            get { return videoLossDailyScheduleInfo[2]; }
            set
            {
                videoLossDailyScheduleInfo[2] = value;
                RaisePropertyChanged("VideoLossHour2");
            }
        }

        public bool VideoLossHour3
        {
            get { return videoLossDailyScheduleInfo[3]; }
            set
            {
                videoLossDailyScheduleInfo[3] = value;
                RaisePropertyChanged("VideoLossHour3");
            }
        }

        public bool VideoLossHour4
        {
            get { return videoLossDailyScheduleInfo[4]; }
            set
            {
                videoLossDailyScheduleInfo[4] = value;
                RaisePropertyChanged("VideoLossHour4");
            }
        }

        public bool VideoLossHour5
        {
            get { return videoLossDailyScheduleInfo[5]; }
            set
            {
                videoLossDailyScheduleInfo[5] = value;
                RaisePropertyChanged("VideoLossHour5");
            }
        }

        public bool VideoLossHour6
        {
            get { return videoLossDailyScheduleInfo[6]; }
            set
            {
                videoLossDailyScheduleInfo[6] = value;
                RaisePropertyChanged("VideoLossHour6");
            }
        }

        public bool VideoLossHour7
        {
            get { return videoLossDailyScheduleInfo[7]; }
            set
            {
                videoLossDailyScheduleInfo[7] = value;
                RaisePropertyChanged("VideoLossHour7");
            }
        }

        public bool VideoLossHour8
        {
            get { return videoLossDailyScheduleInfo[8]; }
            set
            {
                videoLossDailyScheduleInfo[8] = value;
                RaisePropertyChanged("VideoLossHour8");
            }
        }

        public bool VideoLossHour9
        {
            get { return videoLossDailyScheduleInfo[9]; }
            set
            {
                videoLossDailyScheduleInfo[9] = value;
                RaisePropertyChanged("VideoLossHour9");
            }
        }

        public bool VideoLossHour10
        {
            get { return videoLossDailyScheduleInfo[10]; }
            set
            {
                videoLossDailyScheduleInfo[10] = value;
                RaisePropertyChanged("VideoLossHour10");
            }
        }

        public bool VideoLossHour11
        {
            get { return videoLossDailyScheduleInfo[11]; }
            set
            {
                videoLossDailyScheduleInfo[11] = value;
                RaisePropertyChanged("VideoLossHour11");
            }
        }

        public bool VideoLossHour12
        {
            get { return videoLossDailyScheduleInfo[12]; }
            set
            {
                videoLossDailyScheduleInfo[12] = value;
                RaisePropertyChanged("VideoLossHour12");
            }
        }

        public bool VideoLossHour13
        {
            get { return videoLossDailyScheduleInfo[13]; }
            set
            {
                videoLossDailyScheduleInfo[13] = value;
                RaisePropertyChanged("VideoLossHour13");
            }
        }

        /// <summary>
        /// For example, two items from 13:00 to 14:10 and from 14:00 to 15:00 both cover hour 14.
        /// The second write only sets a cell that is already true, so the grid shows hours 13
        /// through 15 with no double counting.
        /// </summary>
        public bool VideoLossHour14
        {
            get { return videoLossDailyScheduleInfo[14]; }
            set
            {
                videoLossDailyScheduleInfo[14] = value;
                RaisePropertyChanged("VideoLossHour14");
            }
        }

        public bool VideoLossHour15
        {
            get { return videoLossDailyScheduleInfo[15]; }
            set
            {
                videoLossDailyScheduleInfo[15] = value;
                RaisePropertyChanged("VideoLossHour15");
            }
        }

        public bool VideoLossHour16
        {
            get { return videoLossDailyScheduleInfo[16]; }
            set
            {
                videoLossDailyScheduleInfo[16] = value;
                RaisePropertyChanged("VideoLossHour16");
            }
        }

        public bool VideoLossHour17
        {
            get { return videoLossDailyScheduleInfo[17]; }
            set
            {
                videoLossDailyScheduleInfo[17] = value;
                RaisePropertyChanged("VideoLossHour17");
            }
        }

        public bool VideoLossHour18
        {
            get { return videoLossDailyScheduleInfo[18]; }
            set
            {
                videoLossDailyScheduleInfo[18] = value;
                RaisePropertyChanged("VideoLossHour18");
            }
        }

        public bool VideoLossHour19
        {
            get { return videoLossDailyScheduleInfo[19]; }
            set
            {
                videoLossDailyScheduleInfo[19] = value;
                RaisePropertyChanged("VideoLossHour19");
            }
        }

        public bool VideoLossHour20
        {
            get { return videoLossDailyScheduleInfo[20]; }
            set
            {
                videoLossDailyScheduleInfo[20] = value;
                RaisePropertyChanged("VideoLossHour20");
            }
        }

        public bool VideoLossHour21
        {
            get { return videoLossDailyScheduleInfo[21]; }
            set
            {
                videoLossDailyScheduleInfo[21] = value;
                RaisePropertyChanged("VideoLossHour21");
            }
        }

        public bool VideoLossHour22
        {
            get { return videoLossDailyScheduleInfo[22]; }
            set
            {
                videoLossDailyScheduleInfo[22] = value;
                RaisePropertyChanged("VideoLossHour22");
            }
        }

        /// <summary>
        /// Reads true whenever a video-loss item ends in hour 23, whether its end time is 23:00 or
        /// 23:59, since minutes are not considered.
        /// </summary>
        public bool VideoLossHour23
        {
            get { return videoLossDailyScheduleInfo[23]; }
            set
            {
                videoLossDailyScheduleInfo[23] = value;
                RaisePropertyChanged("VideoLossHour23");
            }
        }

        /// <summary>
        /// Every VAHourN property reads false unless the input has at least four entries or a
        /// setter has been called.
        /// </summary>
        public bool VAHour0
        {
            get { return vaDailyScheduleInfo[0]; }
            set
            {
                vaDailyScheduleInfo[0] = value;
                RaisePropertyChanged("VAHour0");
            }
        }

        public bool VAHour1
        {
            get { return vaDailyScheduleInfo[1]; }
            set
            {
                vaDailyScheduleInfo[1] = value;
                RaisePropertyChanged("VAHour1");
            }
        }

        public bool VAHour2
        {
            get { return vaDailyScheduleInfo[2]; }
            set
            {
                vaDailyScheduleInfo[2] = value;
                RaisePropertyChanged("VAHour2");
            }
        }

        public bool VAHour3
        {
            get { return vaDailyScheduleInfo[3]; }
            set
            {
                vaDailyScheduleInfo[3] = value;
                RaisePropertyChanged("VAHour3");
            }
        }

        public bool VAHour4
        {
            get { return vaDailyScheduleInfo[4]; }
            set
            {
                vaDailyScheduleInfo[4] = value;
                RaisePropertyChanged("VAHour4");
            }
        }

        public bool VAHour5
        {
            get { return vaDailyScheduleInfo[5]; }
            set
            {
                vaDailyScheduleInfo[5] = value;
                RaisePropertyChanged("VAHour5");
            }
        }

        public bool VAHour6
        {
            get { return vaDailyScheduleInfo[6]; }
            set
            {
                vaDailyScheduleInfo[6] = value;
                RaisePropertyChanged("VAHour6");
            }
        }

        public bool VAHour7
        {
            get { return vaDailyScheduleInfo[7]; }
            set
            {
                vaDailyScheduleInfo[7] = value;
                RaisePropertyChanged("VAHour7");
            }
        }

        public bool VAHour8
        {
            get { return vaDailyScheduleInfo[8]; }
            set
            {
                vaDailyScheduleInfo[8] = value;
                RaisePropertyChanged("VAHour8");
            }
        }

        public bool VAHour9
        {
            get { return vaDailyScheduleInfo[9]; }
            set
            {
                vaDailyScheduleInfo[9] = value;
                RaisePropertyChanged("VAHour9");
            }
        }

        public bool VAHour10
        {
            get { return vaDailyScheduleInfo[10]; }
            set
            {
                vaDailyScheduleInfo[10] = value;
                RaisePropertyChanged("VAHour10");
            }
        }

        public bool VAHour11
        {
            get { return vaDailyScheduleInfo[11]; }
            set
            {
                vaDailyScheduleInfo[11] = value;
                RaisePropertyChanged("VAHour11");
            }
        }

        public bool VAHour12
        {
            get { return vaDailyScheduleInfo[12]; }
            set
            {
                vaDailyScheduleInfo[12] = value;
                RaisePropertyChanged("VAHour12");
            }
        }

        public bool VAHour13
        {
            get { return vaDailyScheduleInfo[13]; }
            set
            {
                vaDailyScheduleInfo[13] = value;
                RaisePropertyChanged("VAHour13");
            }
        }

        public bool VAHour14
        {
            get { return vaDailyScheduleInfo[14]; }
            set
            {
                vaDailyScheduleInfo[14] = value;
                RaisePropertyChanged("VAHour14");
            }
        }

        public bool VAHour15
        {
            get { return vaDailyScheduleInfo[15]; }
            set
            {
                vaDailyScheduleInfo[15] = value;
                RaisePropertyChanged("VAHour15");
            }
        }

        public bool VAHour16
        {
            get { return vaDailyScheduleInfo[16]; }
            set
            {
                vaDailyScheduleInfo[16] = value;
                RaisePropertyChanged("VAHour16");
            }
        }

        public bool VAHour17
        {
            get { return vaDailyScheduleInfo[17]; }
            set
            {
                vaDailyScheduleInfo[17] = value;
                RaisePropertyChanged("VAHour17");
            }
        }

        public bool VAHour18
        {
            get { return vaDailyScheduleInfo[18]; }
            set
            {
                vaDailyScheduleInfo[18] = value;
                RaisePropertyChanged("VAHour18");
            }
        }

        public bool VAHour19
        {
            get { return vaDailyScheduleInfo[19]; }
            set
            {
                vaDailyScheduleInfo[19] = value;
                RaisePropertyChanged("VAHour19");
            }
        }

        /// <summary>
        /// An item from 20:00 to 19:00 has endHour 20, which is not above startHour 20, so it marks
        /// neither this cell nor any other.
        /// </summary>
        public bool VAHour20
        {
            get { return vaDailyScheduleInfo[20]; }
            set
            {
                vaDailyScheduleInfo[20] = value;
                RaisePropertyChanged("VAHour20");
            }
        }

        public bool VAHour21
        {
            get { return vaDailyScheduleInfo[21]; }
            set
            {
                vaDailyScheduleInfo[21] = value;
                RaisePropertyChanged("VAHour21");
            }
        }

        public bool VAHour22
        {
            get { return vaDailyScheduleInfo[22]; }
            set
            {
                vaDailyScheduleInfo[22] = value;
                RaisePropertyChanged("VAHour22");
            }
        }

        public bool VAHour23
        {
            get { return vaDailyScheduleInfo[23]; }
            set
            {
                vaDailyScheduleInfo[23] = value;
                RaisePropertyChanged("VAHour23");
            }
        }

        /// <summary>
        /// Backed by the grid filled from the fifth entry; it is written only by the constructor's
        /// loop and by the setter below.
        /// </summary>
        public bool AudioHour0
        {
            get { return audioDailyScheduleInfo[0]; }
            set
            {
                audioDailyScheduleInfo[0] = value;
                RaisePropertyChanged("AudioHour0");
            }
        }

        public bool AudioHour1
        {
            get { return audioDailyScheduleInfo[1]; }
            set
            {
                audioDailyScheduleInfo[1] = value;
                RaisePropertyChanged("AudioHour1");
            }
        }

        public bool AudioHour2
        {
            get { return audioDailyScheduleInfo[2]; }
            set
            {
                audioDailyScheduleInfo[2] = value;
                RaisePropertyChanged("AudioHour2");
            }
        }

        public bool AudioHour3
        {
            get { return audioDailyScheduleInfo[3]; }
            set
            {
                audioDailyScheduleInfo[3] = value;
                RaisePropertyChanged("AudioHour3");
            }
        }

        public bool AudioHour4
        {
            get { return audioDailyScheduleInfo[4]; }
            set
            {
                audioDailyScheduleInfo[4] = value;
                RaisePropertyChanged("AudioHour4");
            }
        }

        public bool AudioHour5
        {
            get { return audioDailyScheduleInfo[5]; }
            set
            {
                audioDailyScheduleInfo[5] = value;
                RaisePropertyChanged("AudioHour5");
            }
        }

        public bool AudioHour6
        {
            get { return audioDailyScheduleInfo[6]; }
            set
            {
                audioDailyScheduleInfo[6] = value;
                RaisePropertyChanged("AudioHour6");
            }
        }

        public bool AudioHour7
        {
            get { return audioDailyScheduleInfo[7]; }
            set
            {
                audioDailyScheduleInfo[7] = value;
                RaisePropertyChanged("AudioHour7");
            }
        }

        public bool AudioHour8
        {
            get { return audioDailyScheduleInfo[8]; }
            set
            {
                audioDailyScheduleInfo[8] = value;
                RaisePropertyChanged("AudioHour8");
            }
        }

        /// <summary>
        /// For example, items from 07:00 to 08:00 and from 10:00 to 11:00 mark cells 7, 8, 10 and
        /// 11. This cell stays false because neither span includes hour 9.
        /// </summary>
        public bool AudioHour9
        {
            get { return audioDailyScheduleInfo[9]; }
            set
            {
                audioDailyScheduleInfo[9] = value;
                RaisePropertyChanged("AudioHour9");
            }
        }

        public bool AudioHour10
        {
            get { return audioDailyScheduleInfo[10]; }
            set
            {
                audioDailyScheduleInfo[10] = value;
                RaisePropertyChanged("AudioHour10");
            }
        }

        public bool AudioHour11
        {
            get { return audioDailyScheduleInfo[11]; }
            set
            {
                audioDailyScheduleInfo[11] = value;
                RaisePropertyChanged("AudioHour11");
            }
        }

        public bool AudioHour12
        {
            get { return audioDailyScheduleInfo[12]; }
            set
            {
                audioDailyScheduleInfo[12] = value;
                RaisePropertyChanged("AudioHour12");
            }
        }

        public bool AudioHour13
        {
            get { return audioDailyScheduleInfo[13]; }
            set
            {
                audioDailyScheduleInfo[13] = value;
                RaisePropertyChanged("AudioHour13");
            }
        }

        public bool AudioHour14
        {
            get { return audioDailyScheduleInfo[14]; }
            set
            {
                audioDailyScheduleInfo[14] = value;
                RaisePropertyChanged("AudioHour14");
            }
        }

        public bool AudioHour15
        {
            get { return audioDailyScheduleInfo[15]; }
            set
            {
                audioDailyScheduleInfo[15] = value;
                RaisePropertyChanged("AudioHour15");
            }
        }

        public bool AudioHour16
        {
            get { return audioDailyScheduleInfo[16]; }
            set
            {
                audioDailyScheduleInfo[16] = value;
                RaisePropertyChanged("AudioHour16");
            }
        }

        public bool AudioHour17
        {
            get { return audioDailyScheduleInfo[17]; }
            set
            {
                audioDailyScheduleInfo[17] = value;
                RaisePropertyChanged("AudioHour17");
            }
        }

        public bool AudioHour18
        {
            get { return audioDailyScheduleInfo[18]; }
            set
            {
                audioDailyScheduleInfo[18] = value;
                RaisePropertyChanged("AudioHour18");
            }
        }

        public bool AudioHour19
        {
            get { return audioDailyScheduleInfo[19]; }
            set
            {
                audioDailyScheduleInfo[19] = value;
                RaisePropertyChanged("AudioHour19");
            }
        }

        public bool AudioHour20
        {
            get { return audioDailyScheduleInfo[20]; }
            set
            {
                audioDailyScheduleInfo[20] = value;
                RaisePropertyChanged("AudioHour20");
            }
        }

        public bool AudioHour21
        {
            get { return audioDailyScheduleInfo[21]; }
            set
            {
                audioDailyScheduleInfo[21] = value;
                RaisePropertyChanged("AudioHour21");
            }
        }

        public bool AudioHour22
        {
            get { return audioDailyScheduleInfo[22]; }
            set
            {
                audioDailyScheduleInfo[22] = value;
                RaisePropertyChanged("AudioHour22");
            }
        }

        public bool AudioHour23
        {
            get { return audioDailyScheduleInfo[23]; }
            set
            {
                audioDailyScheduleInfo[23] = value;
                RaisePropertyChanged("AudioHour23");
            }
        }

        /// <summary>
        /// Entries at position 6 or beyond reach none of these properties; this is the last grid
        /// the constructor fills.
        /// </summary>
        public bool ContinuousHour0
        {
            get { return continuousDailyScheduleInfo[0]; }
            set
            {
                continuousDailyScheduleInfo[0] = value;
                RaisePropertyChanged("ContinuousHour0");
            }
        }

        public bool ContinuousHour1
        {
            get { return continuousDailyScheduleInfo[1]; }
            set
            {
                continuousDailyScheduleInfo[1] = value;
                RaisePropertyChanged("ContinuousHour1");
            }
        }

        public bool ContinuousHour2
        {
            get { return continuousDailyScheduleInfo[2]; }
            set
            {
                continuousDailyScheduleInfo[2] = value;
                RaisePropertyChanged("ContinuousHour2");
            }
        }

        public bool ContinuousHour3
        {
            get { return continuousDailyScheduleInfo[3]; }
            set
            {
                continuousDailyScheduleInfo[3] = value;
                RaisePropertyChanged("ContinuousHour3");
            }
        }

        public bool ContinuousHour4
        {
            get { return continuousDailyScheduleInfo[4]; }
            set
            {
                continuousDailyScheduleInfo[4] = value;
                RaisePropertyChanged("ContinuousHour4");
            }
        }

        public bool ContinuousHour5
        {
            get { return continuousDailyScheduleInfo[5]; }
            set
            {
                continuousDailyScheduleInfo[5] = value;
                RaisePropertyChanged("ContinuousHour5");
            }
        }

        public bool ContinuousHour6
        {
            get { return continuousDailyScheduleInfo[6]; }
            set
            {
                continuousDailyScheduleInfo[6] = value;
                RaisePropertyChanged("ContinuousHour6");
            }
        }

        public bool ContinuousHour7
        {
            get { return continuousDailyScheduleInfo[7]; }
            set
            {
                continuousDailyScheduleInfo[7] = value;
                RaisePropertyChanged("ContinuousHour7");
            }
        }

        public bool ContinuousHour8
        {
            get { return continuousDailyScheduleInfo[8]; }
            set
            {
                continuousDailyScheduleInfo[8] = value;
                RaisePropertyChanged("ContinuousHour8");
            }
        }

        public bool ContinuousHour9
        {
            get { return continuousDailyScheduleInfo[9]; }
            set
            {
                continuousDailyScheduleInfo[9] = value;
                RaisePropertyChanged("ContinuousHour9");
            }
        }

        public bool ContinuousHour10
        {
            get { return continuousDailyScheduleInfo[10]; }
            set
            {
                continuousDailyScheduleInfo[10] = value;
                RaisePropertyChanged("ContinuousHour10");
            }
        }

        public bool ContinuousHour11
        {
            get { return continuousDailyScheduleInfo[11]; }
            set
            {
                continuousDailyScheduleInfo[11] = value;
                RaisePropertyChanged("ContinuousHour11");
            }
        }

        public bool ContinuousHour12
        {
            get { return continuousDailyScheduleInfo[12]; }
            set
            {
                continuousDailyScheduleInfo[12] = value;
                RaisePropertyChanged("ContinuousHour12");
            }
        }

        public bool ContinuousHour13
        {
            get { return continuousDailyScheduleInfo[13]; }
            set
            {
                continuousDailyScheduleInfo[13] = value;
                RaisePropertyChanged("ContinuousHour13");
            }
        }

        public bool ContinuousHour14
        {
            get { return continuousDailyScheduleInfo[14]; }
            set
            {
                continuousDailyScheduleInfo[14] = value;
                RaisePropertyChanged("ContinuousHour14");
            }
        }

        public bool ContinuousHour15
        {
            get { return continuousDailyScheduleInfo[15]; }
            set
            {
                continuousDailyScheduleInfo[15] = value;
                RaisePropertyChanged("ContinuousHour15");
            }
        }

        public bool ContinuousHour16
        {
            get { return continuousDailyScheduleInfo[16]; }
            set
            {
                continuousDailyScheduleInfo[16] = value;
                RaisePropertyChanged("ContinuousHour16");
            }
        }

        public bool ContinuousHour17
        {
            get { return continuousDailyScheduleInfo[17]; }
            set
            {
                continuousDailyScheduleInfo[17] = value;
                RaisePropertyChanged("ContinuousHour17");
            }
        }

        public bool ContinuousHour18
        {
            get { return continuousDailyScheduleInfo[18]; }
            set
            {
                continuousDailyScheduleInfo[18] = value;
                RaisePropertyChanged("ContinuousHour18");
            }
        }

        public bool ContinuousHour19
        {
            get { return continuousDailyScheduleInfo[19]; }
            set
            {
                continuousDailyScheduleInfo[19] = value;
                RaisePropertyChanged("ContinuousHour19");
            }
        }

        public bool ContinuousHour20
        {
            get { return continuousDailyScheduleInfo[20]; }
            set
            {
                continuousDailyScheduleInfo[20] = value;
                RaisePropertyChanged("ContinuousHour20");
            }
        }

        public bool ContinuousHour21
        {
            get { return continuousDailyScheduleInfo[21]; }
            set
            {
                continuousDailyScheduleInfo[21] = value;
                RaisePropertyChanged("ContinuousHour21");
            }
        }

        public bool ContinuousHour22
        {
            get { return continuousDailyScheduleInfo[22]; }
            set
            {
                continuousDailyScheduleInfo[22] = value;
                RaisePropertyChanged("ContinuousHour22");
            }
        }

        /// <summary>
        /// For example, an item from 00:00 to 23:59 yields startHour 0 and endHour 24, marking all
        /// 24 cells, so this property and every other ContinuousHourN read true.
        /// </summary>
        public bool ContinuousHour23
        {
            get { return continuousDailyScheduleInfo[23]; }
            set
            {
                continuousDailyScheduleInfo[23] = value;
                RaisePropertyChanged("ContinuousHour23");
            }
        }

        #endregion
    }
}
