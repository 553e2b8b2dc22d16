using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using AM.Extension.GUI;
using AM.Extension.Infrastructure;
using dralaria.dralaria_extlib.models;
using Newtonsoft.Json;

namespace dralaria.dralaria_extlib
{
    /// <summary>
    /// Defines the <see cref="EntrypointBiometric" />
    /// </summary>
    public class EntrypointBiometric : IPersonExtension
    {
        /// <summary>
        /// The extension is offered only for persons that already exist.
        /// </summary>
        public bool OnlyForExistedUsers => true;
        /// <summary>
        /// Gets the VisibleName
        /// </summary>
        public string VisibleName => "Dralaria Biometrics";

        /// <summary>
        /// Gets the ExtensionImage
        /// </summary>
        public System.Drawing.Image ExtensionImage => null;

        /// <summary>
        /// Gets the SuitableReaders
        /// </summary>
        public System.Collections.Generic.HashSet<string> SuitableReaders { get; private set; }

        /// <summary>
        /// Collects reader types from every device file; failures never escape the constructor.
        /// </summary>
        public EntrypointBiometric()
        {
            try
            {
                var dt = getDevices();
                var list = new List<string>();
                foreach (var i in dt)
                {
                    // A device whose tree cannot be walked is skipped so the others still count.
                    try         
                    {
                        list.AddRange(getFlatTree(i));
                    }
                    catch { }
                }
                // The set drops reader types that several devices share.
                SuitableReaders = new System.Collections.Generic.HashSet<string>(list);
            }
            catch (Exception)
            {
                // Any failure, such as a missing folder, leaves an empty reader set.
                SuitableReaders = new System.Collections.Generic.HashSet<string>();
            }
        }

        /// <summary>
        /// The IsNotifySessionStatus
        /// </summary>
        /// <param name="readerType">The readerType <see cref="string"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public bool IsNotifySessionStatus(string readerType)
        {
            return false;
        }

        /// <summary>
        /// The ProcessExtension
        /// </summary>
        /// <param name="extentionData">The extentionData <see cref="IExtensionData"/></param>
        /// <param name="updatedParams">The updatedParams <see cref="Dictionary{string, object}"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public bool ProcessExtension(IExtensionData extentionData, ref System.Collections.Generic.Dictionary<string, object> updatedParams)
        {
            return false;
        }

        /// <summary>
        /// The getDevices
        /// </summary>
        /// <returns>The <see cref="IEnumerable{MetaDevice}"/></returns>
        IEnumerable<MetaDevice> getDevices()
        {
            // Device files are read from the iv folder beside this assembly.
            string startpath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            foreach (var c in Directory.GetFiles(Path.Combine(startpath, "iv"), "*.axcnfg"))
            {
                // Deserialized lazily, one file per iteration, so a bad file throws inside the
                // caller's loop.
                var metaDevice = JsonConvert.DeserializeObject<MetaDevice>(File.ReadAllText(c));
                yield return metaDevice;
            }
        }

        /// <summary>
        /// The getFlatTree
        /// </summary>
        /// <param name="device">The device <see cref="MetaDevice"/></param>
        /// <returns>The <see cref="IEnumerable{string}"/></returns>
        IEnumerable<string> getFlatTree(MetaDevice device)
        {
            // Only units typed ACFAReader contribute their internal type; the walk goes depth
            // first.
            if (device.Root.Type == "ACFAReader")
            {
                yield return device.Root.InternalType;
            }

            // Throws when Root or its Units are null, which the constructor catches per device.
            foreach (var unit in device.Root.Units)
            {
                foreach (var query in getFlatTree(unit))
                {
                    yield return query;
                }
            }
        }

        /// <summary>
        /// The getFlatTree
        /// </summary>
        /// <param name="unit">The unit <see cref="Unit"/></param>
        /// <returns>The <see cref="IEnumerable{string}"/></returns>
        IEnumerable<string> getFlatTree(Unit unit)
        {
            if (unit.Type == "ACFAReader")
            {
                yield return unit.InternalType;
            }

            foreach (var u in unit.Units)
            {
                foreach (var query in getFlatTree(u))
                {
                    yield return query;
                }
            }
        }
    }
}
