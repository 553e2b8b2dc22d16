/*
 * Holiday date kept as month, day and year strings and written as a space-separated line that
 * starts with the holiday type 1.
 */
using System;
using Lorroto.Intellect;

namespace Lorroto {
  class Holiday {

    internal string Group { get; private set; }

    internal string Month { get; private set; }

    internal string Day { get; private set; }

    internal string Year { get; private set; }

    internal Holiday(string month, string day, string year) {
      Month = month;
      Day = day;
      Year = year;
    }

    public override string ToString() {
      const string HOLIDAY_HID_TYPE = "1";
      // A two-character year gets "20" prefixed, and the stored Year itself is changed, so later
      // calls see four characters.
      if (Year.Length == 2)
        Year = "20" + Year;
      return String.Format("{0} {1} {2} {3}", HOLIDAY_HID_TYPE, Month, Day, Year);
    }
  }
}
