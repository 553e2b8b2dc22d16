/*
 * Holds the six change flags that NET_DVR_ACS_WORK_STATUS_V50.Compare produces, one for each group
 * of device status fields. Every setter is private, so the flags cannot change after construction.
 */
namespace DalvaTo
{
    /// <summary>
    /// Результат сравнения двух структур о состоянии тчтройства.
    /// </summary>
    internal class CompareStatus
    {
        internal bool MiscChanged { get; private set; }

        internal bool SensorsChanged { get; private set; }

        internal bool DoorsChanged { get; private set; }

        internal bool ReadersChanged { get; private set; }

        internal bool InputsChanged { get; private set; }

        internal bool OutputsChanged { get; private set; }

        /// <summary>
        /// True when at least one group differs, so a caller can skip further work when two status
        /// snapshots match.
        /// </summary>
        internal bool Any => 
            MiscChanged || SensorsChanged || DoorsChanged || ReadersChanged || InputsChanged || OutputsChanged;

        /// <summary>
        /// The arguments follow the order in which Compare passes its groups; putting two in the
        /// wrong order would report the wrong group as changed.
        /// </summary>
        internal CompareStatus(bool miscChanged, bool sensorsChanged, bool doorsChanged, bool readersChanged, bool inputsChanged, bool outputsChanged)
        {
            this.MiscChanged = miscChanged;
            this.SensorsChanged = sensorsChanged;
            this.DoorsChanged = doorsChanged;
            this.ReadersChanged = readersChanged;
            this.InputsChanged = inputsChanged;
            this.OutputsChanged = outputsChanged;
        }
    }
}
