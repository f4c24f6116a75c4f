/*
 * Turns a ScheduleInfo configuration into rows of 24 hourly on/off flags that a view can bind to
 * and edit. ScheduleModel reads the time cycle and the list of daily schedules from its config.
 * RefreshScheduleInfo builds one DailySchedule per row and publishes the result through
 * DailySchedules. The constructor runs that refresh once, so it has to be called again after the
 * config's schedule changes. Each DailySchedule copies the hour ranges of one source schedule into
 * its own array of 24 flags, labels the row with a day name and a brush, and exposes each hour as
 * a separate bindable boolean.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.Model
{
    /// <summary>
    /// Every accessor casts the inherited baseConfig to ScheduleInfo, and the constructor's call to
    /// RefreshScheduleInfo already does so, so any other BaseConfig fails at construction with
    /// InvalidCastException.
    /// </summary>
    public class ScheduleModel : UnitModel
    {
        /// <summary>
        /// Rows built by RefreshScheduleInfo; this class only ever replaces the whole list through
        /// DailySchedules and never edits it in place.
        /// </summary>
        protected List<DailySchedule> dailySchedules;

        /// <summary>
        /// Starts with an empty child collection and otherwise behaves like the two-argument
        /// constructor.
        /// </summary>
        public ScheduleModel(BaseConfig baseConfig)
            : this(baseConfig, new ObservableCollection<EnhancedTreeViewItem>())
        {
        }

        public ScheduleModel(BaseConfig baseConfig, ObservableCollection<EnhancedTreeViewItem> children)
            : base(baseConfig, children)
        {
            // Builds the initial rows so DailySchedules is not null right after construction.
            RefreshScheduleInfo();
        }

        public bool Use
        {
            get { return ((ScheduleInfo)baseConfig).m_bUseHolidaySchedule; }
            set
            {
                ((ScheduleInfo)baseConfig).m_bUseHolidaySchedule = value;
                RaisePropertyChanged("Use");
            }
        }

        /// <summary>
        /// Negated view of the same m_bUseHolidaySchedule field that Use reads, so writing false
        /// here stores true. Each of the pair raises only its own property name, so a change made
        /// through one is not announced under the other's name.
        /// </summary>
        public bool NotUse
        {
            get { return !((ScheduleInfo)baseConfig).m_bUseHolidaySchedule; }
            set
            {
                ((ScheduleInfo)baseConfig).m_bUseHolidaySchedule = !value;
                RaisePropertyChanged("NotUse");
            }
        }

        public List<DailySchedule> DailySchedules
        {
            get { return dailySchedules; }
            set
            {
                // The list is swapped as a whole and the change raised so a bound view rebuilds
                // its rows; adding to the current List afterwards raises nothing.
                dailySchedules = value;
                RaisePropertyChanged("DailySchedules");
            }
        }

        /// <summary>
        /// Rebuilds the rows from the current ScheduleInfo: one row for the Day and NoSchedule
        /// cycles, one row per stored schedule for Week, and no rows for any other cycle;
        /// DailySchedules is then replaced.
        /// </summary>
        public void RefreshScheduleInfo()
        {
            List<DailySchedule> schedules = new List<DailySchedule>();

            // Both the Day and NoSchedule cycles read only the first stored schedule, so
            // m_lstSchedule needs at least one entry here, and later entries are ignored.
            if (((ScheduleInfo)baseConfig).m_nTimeCycle == ScheduleInfo.TIME_CYCLE.Day ||
                ((ScheduleInfo)baseConfig).m_nTimeCycle == ScheduleInfo.TIME_CYCLE.NoSchedule)
            {
                // The label is Day for the Day cycle and Holiday for NoSchedule, which DayOfWeek
                // shows as "D" or "H".
                var daily =
                    new DailySchedule(((ScheduleInfo)baseConfig).m_lstSchedule[0],
                                      ((ScheduleInfo)baseConfig).m_nTimeCycle == ScheduleInfo.TIME_CYCLE.Day
                                          ? DailySchedule.NameOfDay.Day
                                          : DailySchedule.NameOfDay.Holiday);
                schedules.Add(daily);
            }
            else if (((ScheduleInfo)baseConfig).m_nTimeCycle == ScheduleInfo.TIME_CYCLE.Week)
            {
                // One row per stored schedule, in list order, with no upper limit on the count.
                for (int i = 0; i < ((ScheduleInfo)baseConfig).m_lstSchedule.Count; i++)
                {
                    ScheduleInfo.DailySchedule sche = ((ScheduleInfo)baseConfig).m_lstSchedule[i];
                    // Maps the list position to a NameOfDay value: positions 0 to 6 become 1 to 7,
                    // Sunday through Saturday, and any position from 7 on becomes 0, the Day
                    // label. For example, index 1 gets value 2, Monday, shown as "Mon" in black.
                    DailySchedule.NameOfDay day = (DailySchedule.NameOfDay)(i == 0
                                                                                ? 1
                                                                                : i == 1
                                                                                      ? 2
                                                                                      : i == 2
                                                                                            ? 3
                                                                                            : i ==
                                                                                              3
                                                                                                  ? 4
                                                                                                  : i ==
                                                                                                    4
                                                                                                        ? 5
                                                                                                        : i ==
                                                                                                          5
                                                                                                              ? 6
                                                                                                              : i ==
                                                                                                                6
                                                                                                                    ? 7
                                                                                                                    : 0
                                                                           );
                    var daily = new DailySchedule(sche, day);
                    schedules.Add(daily);
                }
            }

            // Assigning through the property rather than the field raises the DailySchedules
            // change for bound views.
            DailySchedules = schedules;
        }
    }

    /// <summary>
    /// One row holding a label and 24 hourly flags, filled from a ScheduleInfo.DailySchedule at
    /// construction. Edits made through the Hour properties change only this object's array, and
    /// the source schedule is not kept here.
    /// </summary>
    public class DailySchedule : ObservableObject
    {
        /// <summary>
        /// Declaration order fixes the numeric values: Day is 0, Sunday 1 through Saturday 7,
        /// Holiday 8. RefreshScheduleInfo casts list positions to these values, so reordering the
        /// members would relabel the weekly rows.
        /// </summary>
        public enum NameOfDay
        {
            Day, Sunday, Monday, Tuesday, Wednesday, Thursday, Friday, Saturday, Holiday
        };

        /// <summary>
        /// Drives both the DayOfWeek text and the ColorOfDay brush; as a plain public field,
        /// assigning it raises no change for either.
        /// </summary>
        public NameOfDay nameOfDay;

        /// <summary>
        /// The index is the hour of day, 0 to 23, and true marks an hour covered by at least one
        /// schedule item.
        /// </summary>
        protected bool[] dailyScheduleInfo;

        public DailySchedule(ScheduleInfo.DailySchedule dailyScheduleInfo, NameOfDay nameOfDay)
        {
            this.nameOfDay = nameOfDay;

            // All 24 hours start off so only hours inside some item become true; the parameter of
            // the same name shadows this field, hence the this prefix.
            this.dailyScheduleInfo = Enumerable.Repeat(false, 24).ToArray();
            // Items are merged by OR, so overlapping ranges set the same flags again, and an empty
            // item list leaves the whole day off.
            foreach (ScheduleInfo.DailySchedule.DailyScheduleItem item in dailyScheduleInfo.m_lstSchedule)
            {
                // Only the hour part is used, so minutes are dropped: an item from 09:30 to 12:10
                // marks hours 9, 10, 11 and 12.
                int startTime = item.StartTime.Hour;
                int endTime = item.EndTime.Hour;

                // Both ends are inclusive. An end hour below the start hour makes the loop run
                // zero times, so the item marks nothing; an hour above 23 would index past the
                // 24-slot array and throw IndexOutOfRangeException.
                for (int i = startTime; i <= endTime; i++)
                {
                    this.dailyScheduleInfo[i] = true;
                }
            }
        }

        public string DayOfWeek
        {
            get
            {
                // Three-letter names for the weekdays, "D" for Day, "H" for Holiday, and an empty
                // string for any value outside the declared members.
                return nameOfDay == NameOfDay.Monday
                    ? "Mon"
                    : nameOfDay == NameOfDay.Tuesday
                          ? "Tue"
                          : nameOfDay == NameOfDay.Wednesday
                                ? "Wed"
                                : nameOfDay == NameOfDay.Thursday
                                      ? "Thu"
                                      : nameOfDay == NameOfDay.Friday
                                            ? "Fri"
                                            : nameOfDay == NameOfDay.Saturday
                                                  ? "Sat"
                                                  : nameOfDay == NameOfDay.Sunday
                                                        ? "Sun"
                                                        : nameOfDay == NameOfDay.Day
                                                              ? "D"
                                                              : nameOfDay == NameOfDay.Holiday
                                                                    ? "H"
                                                                    : string.Empty;
            }
        }

        public Brush ColorOfDay
        {
            get
            {
                // Sunday is drawn red, Saturday blue, and every other label, Day and Holiday
                // included, black.
                return nameOfDay == NameOfDay.Sunday ? Brushes.Red : nameOfDay == NameOfDay.Saturday ? Brushes.Blue : Brushes.Black;
            }
        }

        /// <summary>
        /// Hour0 through Hour23 each read and write the slot of dailyScheduleInfo whose index is
        /// the number in the name; each setter raises only its own property name.
        /// </summary>
        public bool Hour0
        {
            get { return dailyScheduleInfo[0]; }
            set
            {
                dailyScheduleInfo[0] = value;
                RaisePropertyChanged("Hour0");
            }
        }

        public bool Hour1
        {
            get { return dailyScheduleInfo[1]; }
            set
            {
                dailyScheduleInfo[1] = value;
                RaisePropertyChanged("Hour1");
            }
        }

        public bool Hour2
        {
            get { return dailyScheduleInfo[2]; }
            set
            {
                dailyScheduleInfo[2] = value;
                RaisePropertyChanged("Hour2");
            }
        }

        public bool Hour3
        {
            get { return dailyScheduleInfo[3]; }
            set
            {
                dailyScheduleInfo[3] = value;
                RaisePropertyChanged("Hour3");
            }
        }

        public bool Hour4
        {
            get { return dailyScheduleInfo[4]; }
            set
            {
                dailyScheduleInfo[4] = value;
                RaisePropertyChanged("Hour4");
            }
        }

        public bool Hour5
        {
            get { return dailyScheduleInfo[5]; }
            set
            {
                dailyScheduleInfo[5] = value;
                RaisePropertyChanged("Hour5");
            }
        }

        public bool Hour6
        {
            get { return dailyScheduleInfo[6]; }
            set
            {
                dailyScheduleInfo[6] = value;
                RaisePropertyChanged("Hour6");
            }
        }

        public bool Hour7
        {
            get { return dailyScheduleInfo[7]; }
            set
            {
                dailyScheduleInfo[7] = value;
                RaisePropertyChanged("Hour7");
            }
        }

        public bool Hour8
        {
            get { return dailyScheduleInfo[8]; }
            set
            {
                dailyScheduleInfo[8] = value;
                RaisePropertyChanged("Hour8");
            }
        }

        public bool Hour9
        {
            get { return dailyScheduleInfo[9]; }
            set
            {
                dailyScheduleInfo[9] = value;
                RaisePropertyChanged("Hour9");
            }
        }

        public bool Hour10
        {
            get { return dailyScheduleInfo[10]; }
            set
            {
                dailyScheduleInfo[10] = value;
                RaisePropertyChanged("Hour10");
            }
        }

        public bool Hour11
        {
            get { return dailyScheduleInfo[11]; }
            set
            {
                dailyScheduleInfo[11] = value;
                RaisePropertyChanged("Hour11");
            }
        }

        public bool Hour12
        {
            get { return dailyScheduleInfo[12]; }
            set
            {
                dailyScheduleInfo[12] = value;
                RaisePropertyChanged("Hour12");
            }
        }

        public bool Hour13
        {
            get { return dailyScheduleInfo[13]; }
            set
            {
                dailyScheduleInfo[13] = value;
                RaisePropertyChanged("Hour13");
            }
        }

        public bool Hour14
        {
            get { return dailyScheduleInfo[14]; }
            set
            {
                dailyScheduleInfo[14] = value;
                RaisePropertyChanged("Hour14");
            }
        }

        public bool Hour15
        {
            get { return dailyScheduleInfo[15]; }
            set
            {
                dailyScheduleInfo[15] = value;
                RaisePropertyChanged("Hour15");
            }
        }

        public bool Hour16
        {
            get { return dailyScheduleInfo[16]; }
            set
            {
                dailyScheduleInfo[16] = value;
                RaisePropertyChanged("Hour16");
            }
        }

        public bool Hour17
        {
            get { return dailyScheduleInfo[17]; }
            set
            {
                dailyScheduleInfo[17] = value;
                RaisePropertyChanged("Hour17");
            }
        }

        public bool Hour18
        {
            get { return dailyScheduleInfo[18]; }
            set
            {
                dailyScheduleInfo[18] = value;
                RaisePropertyChanged("Hour18");
            }
        }

        public bool Hour19
        {
            get { return dailyScheduleInfo[19]; }
            set
            {
                dailyScheduleInfo[19] = value;
                RaisePropertyChanged("Hour19");
            }
        }

        public bool Hour20
        {
            get { return dailyScheduleInfo[20]; }
            set
            {
                dailyScheduleInfo[20] = value;
                RaisePropertyChanged("Hour20");
            }
        }

        public bool Hour21
        {
            get { return dailyScheduleInfo[21]; }
            set
            {
                dailyScheduleInfo[21] = value;
                RaisePropertyChanged("Hour21");
            }
        }

        public bool Hour22
        {
            get { return dailyScheduleInfo[22]; }
            set
            {
                dailyScheduleInfo[22] = value;
                RaisePropertyChanged("Hour22");
            }
        }

        /// <summary>
        /// Last slot, index 23; the array has exactly 24 entries, so there is no Hour24.
        /// </summary>
        public bool Hour23
        {
            get { return dailyScheduleInfo[23]; }
            set
            {
                dailyScheduleInfo[23] = value;
                RaisePropertyChanged("Hour23");
            }
        }
    }
}
