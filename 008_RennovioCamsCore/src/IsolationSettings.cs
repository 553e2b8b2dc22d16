/*
 * Holds isolation state for four kinds of action (alarm, camera, device and email), each kept
 * twice: once for isolations set from the gui and once for isolations raised by device input. Each
 * of the eight slots carries an id, a status, an interval in minutes and a submit time. The
 * action-keyed getters and setters route an ActionToIsolate plus a gui flag to the right slot. The
 * GetActiveIsolations methods export active slots into parallel lists, and IsolationsFlags packs
 * both sets into one bit mask. A gui slot counts as active when its id passes CamsId.IsValid, an
 * input slot when its status is OnDeviceInitiated.
 */
namespace Rennovio.Cams.Core
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    public class IsolationSettings
    {
        /// <summary>
        /// Gui alarm slot. Its id starts as CamsId.NotSet. The interval is in minutes, since
        /// AnyExpiredTemporaries adds it with AddMinutes, and defaults to 5. The submit time
        /// defaults to the UTC moment the object was built.
        /// </summary>
        int guiAlarmIsolationId = CamsId.NotSet;
        /// <summary>
        /// With no initializer, each status field starts at the default value of IsolationStatus.
        /// </summary>
        IsolationStatus guiAlarmIsolation;
        int guiAlarmInterval = 5;
        DateTime guiAlarmSubmitTime = DateTime.UtcNow;

        /// <summary>
        /// The gui camera, device and mail slots follow the same pattern and defaults as the alarm
        /// slot.
        /// </summary>
        int guiCameraIsolationId = CamsId.NotSet;
        IsolationStatus guiCameraIsolation;
        int guiCameraInterval = 5;
        DateTime guiCameraSubmitTime = DateTime.UtcNow;

        int guiDeviceIsolationId = CamsId.NotSet;
        IsolationStatus guiDeviceIsolation;
        int guiDeviceInterval = 5;
        DateTime guiDeviceSubmitTime = DateTime.UtcNow;

        int guiMailIsolationId = CamsId.NotSet;
        IsolationStatus guiMailIsolation;
        int guiMailInterval = 5;
        DateTime guiMailSubmitTime = DateTime.UtcNow;

        /// <summary>
        /// The input slots mirror the gui slots. For these, activity is decided by status rather
        /// than id, so a valid id alone does not make an input slot active.
        /// </summary>
        int inputAlarmIsolationId = CamsId.NotSet;
        IsolationStatus inputAlarmIsolation;
        int inputAlarmInterval = 5;
        DateTime inputAlarmSubmitTime = DateTime.UtcNow;

        int inputCameraIsolationId = CamsId.NotSet;
        IsolationStatus inputCameraIsolation;
        int inputCameraInterval = 5;
        DateTime inputCameraSubmitTime = DateTime.UtcNow;

        int inputDeviceIsolationId = CamsId.NotSet;
        IsolationStatus inputDeviceIsolation;
        int inputDeviceInterval = 5;
        DateTime inputDeviceSubmitTime = DateTime.UtcNow;

        int inputMailIsolationId = CamsId.NotSet;
        IsolationStatus inputMailIsolation;
        int inputMailInterval = 5;
        DateTime inputMailSubmitTime = DateTime.UtcNow;

        /// <summary>
        /// Each property here is a plain pass-through to its field with no checks, so any id and
        /// any interval, including zero or negative, are stored as given. An interval of 0 makes a
        /// temporary isolation expire as soon as the deadline passes its submit time.
        /// </summary>
        public int GuiAlarmIsolationId
        {
            get
            {
                return guiAlarmIsolationId;
            }
            set
            {
                guiAlarmIsolationId = value;
            }
        }

        /// <summary>
        /// HasTemporaryIsolations, HasPermanentIsolations and AnyExpiredTemporaries read this gui
        /// status, but on its own it does not make the slot active.
        /// </summary>
        public IsolationStatus GuiAlarmIsolation
        {
            get
            {
                return guiAlarmIsolation;
            }
            set
            {
                guiAlarmIsolation = value;
            }
        }

        /// <summary>
        /// Minutes a temporary gui alarm isolation lasts from GuiAlarmSubmitTime;
        /// SetIntervalForAction writes it for Alarm.
        /// </summary>
        public int GuiAlarmInterval
        {
            get
            {
                return guiAlarmInterval;
            }
            set
            {
                guiAlarmInterval = value;
            }
        }

        /// <summary>
        /// Start of the gui alarm interval; AnyExpiredTemporaries adds GuiAlarmInterval minutes to
        /// it.
        /// </summary>
        public DateTime GuiAlarmSubmitTime
        {
            get
            {
                return guiAlarmSubmitTime;
            }
            set
            {
                guiAlarmSubmitTime = value;
            }
        }

        public int GuiCameraIsolationId
        {
            get
            {
                return guiCameraIsolationId;
            }
            set
            {
                guiCameraIsolationId = value;
            }
        }

        public IsolationStatus GuiCameraIsolation
        {
            get
            {
                return guiCameraIsolation;
            }
            set
            {
                guiCameraIsolation = value;
            }
        }

        public int GuiCameraInterval
        {
            get
            {
                return guiCameraInterval;
            }
            set
            {
                guiCameraInterval = value;
            }
        }

        public DateTime GuiCameraSubmitTime
        {
            get
            {
                return guiCameraSubmitTime;
            }
            set
            {
                guiCameraSubmitTime = value;
            }
        }

        public int GuiDeviceIsolationId
        {
            get
            {
                return guiDeviceIsolationId;
            }
            set
            {
                guiDeviceIsolationId = value;
            }
        }

        public IsolationStatus GuiDeviceIsolation
        {
            get
            {
                return guiDeviceIsolation;
            }
            set
            {
                guiDeviceIsolation = value;
            }
        }

        public int GuiDeviceInterval
        {
            get
            {
                return guiDeviceInterval;
            }
            set
            {
                guiDeviceInterval = value;
            }
        }

        public DateTime GuiDeviceSubmitTime
        {
            get
            {
                return guiDeviceSubmitTime;
            }
            set
            {
                guiDeviceSubmitTime = value;
            }
        }

        public int GuiMailIsolationId
        {
            get
            {
                return guiMailIsolationId;
            }
            set
            {
                guiMailIsolationId = value;
            }
        }

        public IsolationStatus GuiMailIsolation
        {
            get
            {
                return guiMailIsolation;
            }
            set
            {
                guiMailIsolation = value;
            }
        }

        public int GuiMailInterval
        {
            get
            {
                return guiMailInterval;
            }
            set
            {
                guiMailInterval = value;
            }
        }

        public DateTime GuiMailSubmitTime
        {
            get
            {
                return guiMailSubmitTime;
            }
            set
            {
                guiMailSubmitTime = value;
            }
        }

        public int InputAlarmIsolationId
        {
            get
            {
                return inputAlarmIsolationId;
            }
            set
            {
                inputAlarmIsolationId = value;
            }
        }

        /// <summary>
        /// Setting this to OnDeviceInitiated is what makes the input alarm slot active. Its id is
        /// then reported whatever value it holds.
        /// </summary>
        public IsolationStatus InputAlarmIsolation
        {
            get
            {
                return inputAlarmIsolation;
            }
            set
            {
                inputAlarmIsolation = value;
            }
        }

        /// <summary>
        /// Input intervals and submit times travel into InputGetActiveIsolations and into copies,
        /// but no expiry check in this class reads them.
        /// </summary>
        public int InputAlarmInterval
        {
            get
            {
                return inputAlarmInterval;
            }
            set
            {
                inputAlarmInterval = value;
            }
        }

        public DateTime InputAlarmSubmitTime
        {
            get
            {
                return inputAlarmSubmitTime;
            }
            set
            {
                inputAlarmSubmitTime = value;
            }
        }

        public int InputCameraIsolationId
        {
            get
            {
                return inputCameraIsolationId;
            }
            set
            {
                inputCameraIsolationId = value;
            }
        }

        public IsolationStatus InputCameraIsolation
        {
            get
            {
                return inputCameraIsolation;
            }
            set
            {
                inputCameraIsolation = value;
            }
        }

        public int InputCameraInterval
        {
            get
            {
                return inputCameraInterval;
            }
            set
            {
                inputCameraInterval = value;
            }
        }

        public DateTime InputCameraSubmitTime
        {
            get
            {
                return inputCameraSubmitTime;
            }
            set
            {
                inputCameraSubmitTime = value;
            }
        }

        public int InputDeviceIsolationId
        {
            get
            {
                return inputDeviceIsolationId;
            }
            set
            {
                inputDeviceIsolationId = value;
            }
        }

        public IsolationStatus InputDeviceIsolation
        {
            get
            {
                return inputDeviceIsolation;
            }
            set
            {
                inputDeviceIsolation = value;
            }
        }

        public int InputDeviceInterval
        {
            get
            {
                return inputDeviceInterval;
            }
            set
            {
                inputDeviceInterval = value;
            }
        }

        public DateTime InputDeviceSubmitTime
        {
            get
            {
                return inputDeviceSubmitTime;
            }
            set
            {
                inputDeviceSubmitTime = value;
            }
        }

        public int InputMailIsolationId
        {
            get
            {
                return inputMailIsolationId;
            }
            set
            {
                inputMailIsolationId = value;
            }
        }

        public IsolationStatus InputMailIsolation
        {
            get
            {
                return inputMailIsolation;
            }
            set
            {
                inputMailIsolation = value;
            }
        }

        public int InputMailInterval
        {
            get
            {
                return inputMailInterval;
            }
            set
            {
                inputMailInterval = value;
            }
        }

        public DateTime InputMailSubmitTime
        {
            get
            {
                return inputMailSubmitTime;
            }
            set
            {
                inputMailSubmitTime = value;
            }
        }

        /// <summary>
        /// Gets or sets the config.
        /// </summary>
        /// <value>The config.</value>
        public string Config { get; set; }

        /// <summary>
        /// Leaves every slot at its field defaults: ids NotSet, intervals 5, submit times the
        /// construction moment and Config null.
        /// </summary>
        public IsolationSettings()
        {
        }

        /// <summary>
        /// Copies every slot and Config one value at a time. All slot values are value types and
        /// Config is a string, so later changes to either object do not show in the other. A slot
        /// added to the class must also be added here, or copies carry its default. A null argument
        /// throws on the first read.
        /// </summary>
        public IsolationSettings(IsolationSettings isoSettings)
        {
            this.GuiAlarmInterval = isoSettings.GuiAlarmInterval;
            this.GuiAlarmIsolation = isoSettings.GuiAlarmIsolation;
            this.GuiAlarmIsolationId = isoSettings.GuiAlarmIsolationId;
            this.GuiAlarmSubmitTime = isoSettings.GuiAlarmSubmitTime;

            this.GuiCameraInterval = isoSettings.GuiCameraInterval;
            this.GuiCameraIsolation = isoSettings.GuiCameraIsolation;
            this.GuiCameraIsolationId = isoSettings.GuiCameraIsolationId;
            this.GuiCameraSubmitTime = isoSettings.GuiCameraSubmitTime;

            this.GuiDeviceInterval = isoSettings.GuiDeviceInterval;
            this.GuiDeviceIsolation = isoSettings.GuiDeviceIsolation;
            this.GuiDeviceIsolationId = isoSettings.GuiDeviceIsolationId;
            this.GuiDeviceSubmitTime = isoSettings.GuiDeviceSubmitTime;

            this.GuiMailInterval = isoSettings.GuiMailInterval;
            this.GuiMailIsolation = isoSettings.GuiMailIsolation;
            this.GuiMailIsolationId = isoSettings.GuiMailIsolationId;
            this.GuiMailSubmitTime = isoSettings.GuiMailSubmitTime;

            this.InputAlarmInterval = isoSettings.InputAlarmInterval;
            this.InputAlarmIsolation = isoSettings.InputAlarmIsolation;
            this.InputAlarmIsolationId = isoSettings.InputAlarmIsolationId;
            this.InputAlarmSubmitTime = isoSettings.InputAlarmSubmitTime;

            this.InputCameraInterval = isoSettings.InputCameraInterval;
            this.InputCameraIsolation = isoSettings.InputCameraIsolation;
            this.InputCameraIsolationId = isoSettings.InputCameraIsolationId;
            this.InputCameraSubmitTime = isoSettings.InputCameraSubmitTime;

            this.InputDeviceInterval = isoSettings.InputDeviceInterval;
            this.InputDeviceIsolation = isoSettings.InputDeviceIsolation;
            this.InputDeviceIsolationId = isoSettings.InputDeviceIsolationId;
            this.InputDeviceSubmitTime = isoSettings.InputDeviceSubmitTime;

            this.InputMailInterval = isoSettings.InputMailInterval;
            this.InputMailIsolation = isoSettings.InputMailIsolation;
            this.InputMailIsolationId = isoSettings.InputMailIsolationId;
            this.InputMailSubmitTime = isoSettings.InputMailSubmitTime;

            this.Config = isoSettings.Config;
        }

        /// <summary>
        /// Recomputed from the current slots on every read; nothing is cached, so changes show at
        /// once.
        /// </summary>
        public int IsolationsFlags
        {
            get
            {
                return CalculateIsolationFlags();
            }
        }

        /// <summary>
        /// A gui action sets bit (int)action and an input action sets bit (int)action + 4, so the
        /// two ranges stay apart while action values lie below 4. The five lists are shared between
        /// both calls, which works because each call clears them first. Each action appears at most
        /// once per call, so += only adds distinct bits.
        /// </summary>
        int CalculateIsolationFlags()
        {
            List<ActionToIsolate> actionsToIsolate = new List<ActionToIsolate>();
            List<int> isolationIds = new List<int>();
            List<IsolationStatus> statuses = new List<IsolationStatus>();
            List<int> intervals = new List<int>();
            List<DateTime> submitTimes = new List<DateTime>();
            int flags = 0;
            if (GuiGetActiveIsolations(actionsToIsolate, isolationIds, statuses, intervals, submitTimes))
            {
                foreach (ActionToIsolate a in actionsToIsolate)
                {
                    // For example, gui actions with values 0 and 2 add 1 and 4, giving 5.
                    flags += 1 << (int)(a);
                }
            }
            if (InputGetActiveIsolations(actionsToIsolate, isolationIds, statuses, intervals, submitTimes))
            {
                foreach (ActionToIsolate a in actionsToIsolate)
                {
                    // The same actions coming from input land four bits higher: values 0 and 2 add
                    // 16 and 64, so both sets together give 85.
                    flags += 1 << (int)(a + 4);
                }
            }
            return flags;
        }

        /// <summary>
        /// Gets the isolation status for a given action parent type. 
        /// </summary>
        /// <param name="actionToIsolate">The action to isolate.</param>
        /// <returns></returns>
        public IsolationStatus GetIsoStatusForAction(ActionToIsolate actionToIsolate, bool gui)
        {
            // The gui flag picks between the two sets for every handled action. A value outside
            // the four cases returns the gui alarm status, whatever gui is.
            switch (actionToIsolate)
            {
                case ActionToIsolate.Alarm:
                    return gui ? GuiAlarmIsolation : InputAlarmIsolation;

                case ActionToIsolate.Camera:
                    return gui ? GuiCameraIsolation : InputCameraIsolation;

                case ActionToIsolate.Device:
                    return gui ? GuiDeviceIsolation : InputDeviceIsolation;

                case ActionToIsolate.Email:
                    return gui ? GuiMailIsolation : InputMailIsolation;

                default:
                    return GuiAlarmIsolation;
            }
        }

        /// <summary>
        /// Sets the status for a given action parent type.
        /// </summary>
        /// <param name="actionToIsolate">The action to isolate.</param>
        /// <param name="status">The status.</param>
        public void SetIsoStatusForAction(ActionToIsolate actionToIsolate, bool gui, IsolationStatus status)
        {
            // Writes the status of one slot, and an action outside the four cases changes nothing.
            // For a gui slot this alone does not make it active, since that needs a valid id from
            // SetIdForAction. Setting an input slot to OnDeviceInitiated activates it at once.
            switch (actionToIsolate)
            {
                case ActionToIsolate.Alarm:
                    if (gui)
                    {
                        GuiAlarmIsolation = status;
                    }
                    else
                    {
                        InputAlarmIsolation = status;
                    }
                    break;

                case ActionToIsolate.Camera:
                    if (gui)
                    {
                        GuiCameraIsolation = status;
                    }
                    else
                    {
                        InputCameraIsolation = status;
                    }
                    break;

                case ActionToIsolate.Device:
                    if (gui)
                    {
                        GuiDeviceIsolation = status;
                    }
                    else
                    {
                        InputDeviceIsolation = status;
                    }
                    break;

                case ActionToIsolate.Email:
                    if (gui)
                    {
                        GuiMailIsolation = status;
                    }
                    else
                    {
                        InputMailIsolation = status;
                    }
                    break;
            }
        }

        /// <summary>
        /// Sets the database ID for a given action parent type.
        /// </summary>
        /// <param name="actionToIsolate">The action to isolate.</param>
        /// <param name="id">The id.</param>
        public void SetIdForAction(ActionToIsolate actionToIsolate, bool gui, int id)
        {
            // Setting a valid id is what makes a gui slot active in GuiGetActiveIsolations,
            // HasActiveIsolations and IsolationsFlags. An id that CamsId.IsValid rejects takes it
            // out again. Unhandled action values are ignored.
            switch (actionToIsolate)
            {
                case ActionToIsolate.Alarm:
                    if (gui)
                    {
                        GuiAlarmIsolationId = id;
                    }
                    else
                    {
                        InputAlarmIsolationId = id;
                    }
                    break;

                case ActionToIsolate.Camera:
                    if (gui)
                    {
                        GuiCameraIsolationId = id;
                    }
                    else
                    {
                        InputCameraIsolationId = id;
                    }
                    break;

                case ActionToIsolate.Device:
                    if (gui)
                    {
                        GuiDeviceIsolationId = id;
                    }
                    else
                    {
                        InputDeviceIsolationId = id;
                    }
                    break;

                case ActionToIsolate.Email:
                    if (gui)
                    {
                        GuiMailIsolationId = id;
                    }
                    else
                    {
                        InputMailIsolationId = id;
                    }
                    break;
            }
        }

        /// <summary>
        /// Sets the interval for a given action parent type.
        /// </summary>
        /// <param name="actionToIsolate">The action to isolate.</param>
        /// <param name="period">The period.</param>
        public void SetIntervalForAction(ActionToIsolate actionToIsolate, int period)
        {
            // Writes only gui intervals, so input intervals change only through their properties.
            // Unhandled action values are ignored.
            switch (actionToIsolate)
            {
                case ActionToIsolate.Alarm:
                    GuiAlarmInterval = period;
                    break;

                case ActionToIsolate.Camera:
                    GuiCameraInterval = period;
                    break;

                case ActionToIsolate.Device:
                    GuiDeviceInterval = period;
                    break;

                case ActionToIsolate.Email:
                    GuiMailInterval = period;
                    break;
            }
        }

        /// <summary>
        /// Sets the submit time for a given action parent type.
        /// </summary>
        /// <param name="actionToIsolate">The action to isolate.</param>
        /// <param name="submitTime">The submitTime.</param>
        public void SetSubmitTimeForAction(ActionToIsolate actionToIsolate, DateTime submitTime)
        {
            // Like SetIntervalForAction, this touches only gui slots. The submit time and interval
            // together decide when AnyExpiredTemporaries treats a temporary isolation as expired.
            switch (actionToIsolate)
            {
                case ActionToIsolate.Alarm:
                    GuiAlarmSubmitTime = submitTime;
                    break;

                case ActionToIsolate.Camera:
                    GuiCameraSubmitTime = submitTime;
                    break;

                case ActionToIsolate.Device:
                    GuiDeviceSubmitTime = submitTime;
                    break;

                case ActionToIsolate.Email:
                    GuiMailSubmitTime = submitTime;
                    break;
            }
        }

        /// <summary>
        /// Gets the ID for a given action to isolate.
        /// </summary>
        /// <param name="actionToIsolate">The action to isolate.</param>
        public int GetIdForAction(ActionToIsolate actionToIsolate, bool gui)
        {
            // Unlike GetIsoStatusForAction, an unhandled action value yields CamsId.NotSet rather
            // than a gui alarm value.
            switch (actionToIsolate)
            {
                case ActionToIsolate.Alarm:
                    return gui ? GuiAlarmIsolationId : InputAlarmIsolationId;

                case ActionToIsolate.Camera:
                    return gui ? GuiCameraIsolationId : InputCameraIsolationId;

                case ActionToIsolate.Device:
                    return gui ? GuiDeviceIsolationId : InputDeviceIsolationId;

                case ActionToIsolate.Email:
                    return gui ? GuiMailIsolationId : InputMailIsolationId;

                default:
                    return CamsId.NotSet;
            }
        }

        /// <summary>
        /// Fills five parallel lists with one entry per active gui slot, in the fixed order alarm,
        /// camera, device, email, so index i of each list describes the same slot. For example,
        /// valid ids on camera and mail only give actions [Camera, Email], with ids, statuses,
        /// intervals and times in that same order.
        /// </summary>
        public bool GuiGetActiveIsolations(IList<ActionToIsolate> actionsToIsolate, IList<int> isolationIds,
            IList<IsolationStatus> statuses, IList<int> intervals, IList<DateTime> submitTimes)
        {
            bool retVal = false;
            // Clearing first means entries from a previous call never survive, callers can reuse
            // the same lists, and all five lists stay the same length.
            actionsToIsolate.Clear();
            isolationIds.Clear();
            statuses.Clear();
            intervals.Clear();
            submitTimes.Clear();
            // A gui slot is included on its id alone, whatever its status.
            if (CamsId.IsValid(GuiAlarmIsolationId))
            {
                actionsToIsolate.Add(ActionToIsolate.Alarm);
                isolationIds.Add(GuiAlarmIsolationId);
                statuses.Add(GuiAlarmIsolation);
                intervals.Add(GuiAlarmInterval);
                submitTimes.Add(GuiAlarmSubmitTime);
                retVal = true;
            }
            if (CamsId.IsValid(GuiCameraIsolationId))
            {
                actionsToIsolate.Add(ActionToIsolate.Camera);
                isolationIds.Add(GuiCameraIsolationId);
                statuses.Add(GuiCameraIsolation);
                intervals.Add(GuiCameraInterval);
                submitTimes.Add(GuiCameraSubmitTime);
                retVal = true;
            }
            if (CamsId.IsValid(GuiDeviceIsolationId))
            {
                actionsToIsolate.Add(ActionToIsolate.Device);
                isolationIds.Add(GuiDeviceIsolationId);
                statuses.Add(GuiDeviceIsolation);
                intervals.Add(GuiDeviceInterval);
                submitTimes.Add(GuiDeviceSubmitTime);
                retVal = true;
            }
            if (CamsId.IsValid(GuiMailIsolationId))
            {
                actionsToIsolate.Add(ActionToIsolate.Email);
                isolationIds.Add(GuiMailIsolationId);
                statuses.Add(GuiMailIsolation);
                intervals.Add(GuiMailInterval);
                submitTimes.Add(GuiMailSubmitTime);
                retVal = true;
            }

            // True exactly when the lists are non-empty.
            return retVal;
        }

        /// <summary>
        /// Follows the same list contract as GuiGetActiveIsolations, but an input slot is included
        /// only when its status is OnDeviceInitiated. Its id is not checked, so CamsId.NotSet can
        /// appear in isolationIds.
        /// </summary>
        public bool InputGetActiveIsolations(IList<ActionToIsolate> actionsToIsolate, IList<int> isolationIds,
            IList<IsolationStatus> statuses, IList<int> intervals, IList<DateTime> submitTimes)
        {
            bool retVal = false;
            actionsToIsolate.Clear();
            isolationIds.Clear();
            statuses.Clear();
            intervals.Clear();
            submitTimes.Clear();
            if (InputAlarmIsolation == IsolationStatus.OnDeviceInitiated)
            {
                actionsToIsolate.Add(ActionToIsolate.Alarm);
                isolationIds.Add(InputAlarmIsolationId);
                statuses.Add(InputAlarmIsolation);
                intervals.Add(InputAlarmInterval);
                submitTimes.Add(InputAlarmSubmitTime);
                retVal = true;
            }
            if (InputCameraIsolation == IsolationStatus.OnDeviceInitiated)
            {
                actionsToIsolate.Add(ActionToIsolate.Camera);
                isolationIds.Add(InputCameraIsolationId);
                statuses.Add(InputCameraIsolation);
                intervals.Add(InputCameraInterval);
                submitTimes.Add(InputCameraSubmitTime);
                retVal = true;
            }
            if (InputDeviceIsolation == IsolationStatus.OnDeviceInitiated)
            {
                actionsToIsolate.Add(ActionToIsolate.Device);
                isolationIds.Add(InputDeviceIsolationId);
                statuses.Add(InputDeviceIsolation);
                intervals.Add(InputDeviceInterval);
                submitTimes.Add(InputDeviceSubmitTime);
                retVal = true;
            }
            if (InputMailIsolation == IsolationStatus.OnDeviceInitiated)
            {
                actionsToIsolate.Add(ActionToIsolate.Email);
                isolationIds.Add(InputMailIsolationId);
                statuses.Add(InputMailIsolation);
                intervals.Add(InputMailInterval);
                submitTimes.Add(InputMailSubmitTime);
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Gets a value indicating whether this instance has active isolations.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance has active isolations; otherwise, <c>false</c>.
        /// </value>
        public bool HasActiveIsolations()
        {
            // Applies both activity rules at once: any gui slot with a valid id, or any input slot
            // whose status is OnDeviceInitiated.
            return CamsId.IsValid(GuiAlarmIsolationId) || CamsId.IsValid(GuiCameraIsolationId) ||
                   CamsId.IsValid(GuiDeviceIsolationId) || CamsId.IsValid(GuiMailIsolationId) ||
                   InputAlarmIsolation == IsolationStatus.OnDeviceInitiated || InputCameraIsolation == IsolationStatus.OnDeviceInitiated ||
                   InputDeviceIsolation == IsolationStatus.OnDeviceInitiated || InputMailIsolation == IsolationStatus.OnDeviceInitiated;
        }
        /// <summary>
        /// Gets a value indicating whether this instance has temporary isolations.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance has temporary isolations; otherwise, <c>false</c>.
        /// </value>
        public bool HasTemporaryIsolations()
        {
            // Checks only gui statuses and ignores ids. A gui slot marked OnTemporary counts here
            // even when GuiGetActiveIsolations leaves it out for lack of a valid id.
            return guiAlarmIsolation == IsolationStatus.OnTemporary ||
                   guiCameraIsolation == IsolationStatus.OnTemporary ||
                   guiDeviceIsolation == IsolationStatus.OnTemporary ||
                   guiMailIsolation == IsolationStatus.OnTemporary;
        }

        public bool HasPermanentIsolations()
        {
            // The same gui-only status check as HasTemporaryIsolations, for OnPermanent.
            return guiAlarmIsolation == IsolationStatus.OnPermanent ||
                   guiCameraIsolation == IsolationStatus.OnPermanent ||
                   guiDeviceIsolation == IsolationStatus.OnPermanent ||
                   guiMailIsolation == IsolationStatus.OnPermanent;
        }

        /// <summary>
        /// Gets a value indicating whether this instance has DevceInitiated isolations.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance has DevceInitiated isolations; otherwise, <c>false</c>.
        /// </value>
        public bool HasDeviceInitiatedIsolations()
        {
            // Reads only input statuses, matching the input half of HasActiveIsolations.
            return inputAlarmIsolation == IsolationStatus.OnDeviceInitiated ||
                   inputCameraIsolation == IsolationStatus.OnDeviceInitiated ||
                   inputDeviceIsolation == IsolationStatus.OnDeviceInitiated ||
                   inputMailIsolation == IsolationStatus.OnDeviceInitiated;
        }

        /// <summary>
        /// Gets a boolean indicating whether there is any expired temporary isolations.
        /// If true the isolation id is returned in list of integers and the action to
        /// isolate is returned in the list of isolations. The deadline indicates the
        /// time to wich to calculate the isolation end time.
        /// </summary>
        /// <param name="actionToIsolate">List of action to isoaltes.</param>
        /// <param name="isolationIds">List of isolatin Ids.</param>
        /// <param name="deadline">Time to which to calculate the isolation end time.</param>
        /// <returns>True if there are expired temporary isolations.</returns>
        public bool AnyExpiredTemporaries(DateTime deadline, List<ActionToIsolate> actionToIsolate, List<int> isolationIds)
        {
            // Checks only gui slots with status OnTemporary; input slots never expire here. A slot
            // has expired when its submit time plus interval minutes is strictly before deadline.
            // Submitted at 10:00 with interval 5, it is reported for a deadline of 10:06 but not
            // for 10:05. DateTime comparison ignores Kind, so deadline must be on the same clock
            // as the submit times, which default to UTC. Both lists are cleared first and keep
            // matching indices.
            bool retVal = false;
            actionToIsolate.Clear();
            isolationIds.Clear();
            if (guiAlarmIsolation == IsolationStatus.OnTemporary)
            {
                // Strict less-than, so an isolation whose end equals the deadline still counts as
                // running.
                if (guiAlarmSubmitTime.AddMinutes(guiAlarmInterval) < deadline)
                {
                    retVal = true;
                    actionToIsolate.Add(ActionToIsolate.Alarm);
                    isolationIds.Add(guiAlarmIsolationId);
                }
            }
            if (guiCameraIsolation == IsolationStatus.OnTemporary)
                if (guiCameraSubmitTime.AddMinutes(guiCameraInterval) < deadline)
                {
                    retVal = true;
                    actionToIsolate.Add(ActionToIsolate.Camera);
                    isolationIds.Add(guiCameraIsolationId);
                }
            if (guiDeviceIsolation == IsolationStatus.OnTemporary)
                if (guiDeviceSubmitTime.AddMinutes(guiDeviceInterval) < deadline)
                {
                    retVal = true;
                    actionToIsolate.Add(ActionToIsolate.Device);
                    isolationIds.Add(guiDeviceIsolationId);
                }
            if (guiMailIsolation == IsolationStatus.OnTemporary)
                if (guiMailSubmitTime.AddMinutes(guiMailInterval) < deadline)
                {
                    retVal = true;
                    actionToIsolate.Add(ActionToIsolate.Email);
                    isolationIds.Add(guiMailIsolationId);
                }
            // True exactly when at least one id was added.
            return retVal;
        }
        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override String ToString()
        {
            // Lists statuses by enum name, gui slots first, then input slots. A status value with
            // no enum name prints blank, since Enum.GetName returns null for it. Ids, intervals
            // and submit times are not shown.
            StringBuilder strBldr = new StringBuilder();
            strBldr.AppendLine("GUI ISOLATIONS:");
            strBldr.AppendFormat("\tAlarm: {0}\n", Enum.GetName(typeof(IsolationStatus), guiAlarmIsolation));
            strBldr.AppendFormat("\tCamera: {0}\n", Enum.GetName(typeof(IsolationStatus), guiCameraIsolation));
            strBldr.AppendFormat("\tDevice: {0}\n", Enum.GetName(typeof(IsolationStatus), guiDeviceIsolation));
            strBldr.AppendFormat("\tEmail: {0}\n", Enum.GetName(typeof(IsolationStatus), guiMailIsolation));

            strBldr.AppendLine("DEVICE INPUT ISOLATIONS:");
            strBldr.AppendFormat("\tAlarm: {0}\n", Enum.GetName(typeof(IsolationStatus), inputAlarmIsolation));
            strBldr.AppendFormat("\tCamera: {0}\n", Enum.GetName(typeof(IsolationStatus), inputCameraIsolation));
            strBldr.AppendFormat("\tDevice: {0}\n", Enum.GetName(typeof(IsolationStatus), inputDeviceIsolation));
            strBldr.AppendFormat("\tEmail: {0}\n", Enum.GetName(typeof(IsolationStatus), inputMailIsolation));
            return strBldr.ToString();
        }
    }
}
