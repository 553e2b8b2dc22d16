namespace QuadeDor
{
    // The Alarm halves of the partial alarm tables, absent from the tree. The PCL processors
    // take the points of their family's IntelliFLEX table, the MPS-4100 those of the LM5000
    // (MPS-4100) table, MX5000Alarms.
    partial class PLC410Alarms
    {
        private enum Alarm { enclosuretamper, lowpowerfail }
    }

    partial class PCL420Alarms
    {
        private enum Alarm { enclosuretamper, lowpowerfail }
    }

    partial class PCL430Alarms
    {
        private enum Alarm { enclosuretamper, lowpowerfail }
    }

    partial class MPS4100Alarms
    {
        private enum Alarm { fiberfault, batteryfault, inputpowerfault }
    }
}
