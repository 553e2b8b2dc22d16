/*
 * Defines command objects whose properties are set only in their constructors: adding, updating
 * and removing access levels, adding and updating time zones, and adding cards. Each class passes
 * its own AcsCommandType to AcsCommand and checks every reference argument for null before storing
 * anything, so a constructed command never holds a null reference. The add commands also carry an
 * association object, and the removal command carries an Intellect index; the update commands
 * carry neither.
 */
using System;
using System.Collections.Generic;
using abc_2_run.Communication;
using JaldeRen;

namespace abc_2_run.Intellect.Utils
{
    class AcsRemoveAccessLevelCommand : AcsCommand
    {
        internal String Name { get; private set; }
        internal AbcAccessLevel AccessLevel { get; private set; }
        internal AccessLevelIntellectIndex IntellectIndex { get; private set; }

        /// <summary>
        /// All three arguments must be non-null, and a null throws ArgumentNullException before any
        /// property is set.
        /// </summary>
        public AcsRemoveAccessLevelCommand(
            String name,
            AbcAccessLevel accessLevel,
            AccessLevelIntellectIndex intellectIndex)
            : base(AcsCommandType.RemoveAcceessLevel)
        {
            // Checks run in argument order, so when several arguments are null the exception names
            // the first one.
            if (name == null)
                throw new ArgumentNullException("name");

            if (accessLevel == null)
                throw new ArgumentNullException("accessLevel");

            if (intellectIndex == null)
                throw new ArgumentNullException("intellectIndex");

            Name = name;
            AccessLevel = accessLevel;
            IntellectIndex = intellectIndex;
        }
    }
    /// <summary>
    /// Carries the day schedules both as a list and as DayScheduleArray, together with the time
    /// zone and its association; all five must be non-null.
    /// </summary>
    class AcsAddTimeZoneCommand : AcsCommand
    {
        internal String Name { get; private set; }
        internal List<AbcDaySchedule> DayScheduleList { get; private set; }
        internal Tuple<Byte, List<Byte>> DayScheduleArray { get; private set; }
        internal AbcTimeZone TimeZone { get; private set; }
        internal TimeZoneAssociation Association { get; private set; }

        public AcsAddTimeZoneCommand(
            String name,
            List<AbcDaySchedule> dayScheduleList,
            Tuple<Byte, List<Byte>> dayScheduleArray,
            AbcTimeZone timeZone,
            TimeZoneAssociation association)
            : base(AcsCommandType.AddTimeZone)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            if (dayScheduleList == null)
                throw new ArgumentNullException("dayScheduleList");

            if (dayScheduleArray == null)
                throw new ArgumentNullException("dayScheduleArray");

            if (timeZone == null)
                throw new ArgumentNullException("TimeZone");

            if (association == null)
                throw new ArgumentNullException("association");

            Name = name;
            // The list and the tuple are stored by reference, so later changes the caller makes to
            // them show through these properties.
            DayScheduleList = dayScheduleList;
            DayScheduleArray = dayScheduleArray;
            TimeZone = timeZone;
            Association = association;
        }
    }

    /// <summary>
    /// Like AcsAddTimeZoneCommand but without an association, so only four arguments are checked.
    /// </summary>
    class AcsUpdateTimeZoneCommand : AcsCommand
    {
        internal String Name { get; private set; }
        internal List<AbcDaySchedule> DayScheduleList { get; private set; }
        internal Tuple<Byte, List<Byte>> DayScheduleArray { get; private set; }
        internal AbcTimeZone TimeZone { get; private set; }

        public AcsUpdateTimeZoneCommand(
            String name,
            List<AbcDaySchedule> dayScheduleList,
            Tuple<Byte, List<Byte>> dayScheduleArray,
            AbcTimeZone timeZone)
            : base(AcsCommandType.UpdateTimeZone)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            if (dayScheduleList == null)
                throw new ArgumentNullException("dayScheduleList");

            if (dayScheduleArray == null)
                throw new ArgumentNullException("dayScheduleArray");

            if (timeZone == null)
                throw new ArgumentNullException("TimeZone");

            Name = name;
            DayScheduleList = dayScheduleList;
            DayScheduleArray = dayScheduleArray;
            TimeZone = timeZone;
        }
    }

    /// <summary>
    /// Holds only the name and the new access level.
    /// </summary>
    class AcsUpdateAccessLevelCommand : AcsCommand
    {
        internal String Name { get; private set; }
        internal AbcAccessLevel AccessLevel { get; private set; }

        public AcsUpdateAccessLevelCommand(
            String name,
            AbcAccessLevel accessLevel)
            : base(AcsCommandType.UpdateAcceessLevel)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            if (accessLevel == null)
                throw new ArgumentNullException("accessLevel");

            Name = name;
            AccessLevel = accessLevel;
        }
    }

    /// <summary>
    /// Adds an AccessLevelAssociation to what the update command holds; a null association throws
    /// like the other arguments.
    /// </summary>
    class AcsAddAccessLevelCommand : AcsCommand
    {
        internal String Name { get; private set; }
        internal AbcAccessLevel AccessLevel { get; private set; }
        internal AccessLevelAssociation Association { get; private set; }

        public AcsAddAccessLevelCommand(
            String name,
            AbcAccessLevel accessLevel,
            AccessLevelAssociation association)
            : base(AcsCommandType.AddAcceessLevel)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            if (accessLevel == null)
                throw new ArgumentNullException("accessLevel");

            if (association == null)
                throw new ArgumentNullException("association");

            Name = name;
            AccessLevel = accessLevel;
            Association = association;
        }
    }

    /// <summary>
    /// Bank and Record are bytes stored without any range check; only name, card and association
    /// are checked for null.
    /// </summary>
    class AcsAddCardCommand : AcsCommand
    {
        internal String Name { get; private set; }
        internal Byte Bank { get; private set; }
        internal Byte Record { get; private set; }
        internal AbcCard Card { get; private set; }
        internal CardAssociation Association { get; private set; }

        public AcsAddCardCommand(
            String name,
            Byte bank,
            Byte record,
            AbcCard card,
            CardAssociation association)
            : base(AcsCommandType.AddCard)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            if (card == null)
                throw new ArgumentNullException("card");

            if (association == null)
                throw new ArgumentNullException("association");

            Name = name;
            Bank = bank;
            Record = record;
            Card = card;
            Association = association;
        }
    }
}
