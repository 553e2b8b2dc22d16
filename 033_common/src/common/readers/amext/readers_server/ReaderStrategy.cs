/*
 * Maps a reader type name to a reader client. "COMMON_READERS_ROOT" is the only known name, and
 * any other name throws ArgumentException.
 */
using System;
using System.Collections.Concurrent;
using System.Windows.Forms;
using dralaria.dralaria_extlib.models;
using Newtonsoft.Json.Linq;
using DRAREREX.AppSetting;
using common.readers.amext.models;

namespace common.readers.amext.readers_server
{
    //Стратегия считывателя
    internal static class ReaderStrategy
    {
        /// <summary>
        /// Each call builds a new Client rather than returning a shared one.
        /// </summary>
        internal static IReaderClient GetReader(string readerType)
        {
              IReaderClient ret = null;
              if (readerType == "COMMON_READERS_ROOT")
              {
                   ret = new Client();
              }
              else
                   throw new ArgumentException($"Unknown reader type \"{readerType}\"", nameof(readerType));

              return ret;
         }
    }
}
