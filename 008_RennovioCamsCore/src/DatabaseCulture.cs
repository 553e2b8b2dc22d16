using System.Globalization;

namespace Rennovio.Cams.Core
{
    /// <summary>
    /// This class defines the "culture" that the databse stores all decimal numbers in.
    /// Even though our databse is english, the regional settings on the server computer
    /// will define the culture that is set when the database talks about decimal numbers.
    /// We need to use this class to define the culture explicitly before opening and reading
    /// the tables and converting between string data in the database and decimal numbers in the program.
    /// </summary>
    public static class DatabaseCulture
    {
        /// <summary>
        /// This field is set to en-AU, this should be used to explicitly select
        /// the culture when converting database info to program types
        /// </summary>
        public static CultureInfo Culture = new CultureInfo("en-AU");
    }
}
