/*
 * Keeps palm-vein templates for every user in unmanaged memory and matches scanned templates
 * against them through a native SDK. A single lazily created instance starts the SDK library. If
 * that fails the handle stays zero: setup calls then do nothing and identification returns false.
 * Templates come in as space-separated Base64 strings, are copied into AllocHGlobal blocks and are
 * freed when a user is replaced or removed. A reader-writer lock keeps those frees from running
 * while a match is reading the blocks.
 */
using System;
using System.Linq;
using JaldeRen;
using ExtensionLib;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Threading;
using System.Collections.Generic;
using TemplateDataPrivate = ExtensionLib.PVSWrapper.TemplateDataPrivate;
using MatchLevel = ExtensionLib.PVSWrapper.MatchLevel;

namespace QuadeDor
{
    class TemplatesCacheHelper
    {
        static TemplatesCacheHelper _instance = null;

        IntPtr _sdkHandle;

        /// <summary>
        /// The dictionary owns the unmanaged memory behind each template's data pointer.
        /// </summary>
        private ConcurrentDictionary<User, TemplateDataPrivate[]> _sync;

        // Held for reading while native matching uses cached templates, for writing while they are freed.
        private readonly ReaderWriterLockSlim _templatesLock = new ReaderWriterLockSlim();

        private TemplatesCacheHelper()
        {
            _sdkHandle = IntPtr.Zero;

            _sync = new ConcurrentDictionary<User, TemplateDataPrivate[]>();

            // A failed init leaves a zero handle, which every other method checks before touching
            // the SDK.
            if (PVSWrapper.pbpvssdk5_init_library(out _sdkHandle) != PVSWrapper.Errors.OK)
            {
                _sdkHandle = IntPtr.Zero;
            }            
        }

        internal void SetupParameters(MatchLevel matchLevel, Boolean antifake)
        {
            if (_sdkHandle != IntPtr.Zero)
            {
                PVSWrapper.SetParameter(_sdkHandle, PVSWrapper.Parameters.MATCHING_LEVEL, Convert.ToInt32(matchLevel));
                PVSWrapper.SetParameter(_sdkHandle, PVSWrapper.Parameters.USE_ANTIFAKE, antifake ? 1 : 0);
            }            
        }

        internal void Shutdown()
        {
            if (_sdkHandle != IntPtr.Zero)
            {
                // After shutdown the handle is zero, so later calls act as if the SDK was never
                // started.
                PVSWrapper.pbpvssdk5_uninit(out _sdkHandle);

                _sdkHandle = IntPtr.Zero;
            }
        }

        internal static TemplatesCacheHelper Get()
        {
            // Created on first use and reused afterwards.
            if (_instance == null)
            {
                _instance = new TemplatesCacheHelper();
            }

            return _instance;
        }

        private TemplateDataPrivate[] updackUserPalmStructs(User user, String palmsData)
        {
            uint id;
            // Users whose Id is not an unsigned number get no templates, since the SDK needs a
            // numeric user_id.
            if (!uint.TryParse(user.Id, out id))
            {
                return new TemplateDataPrivate[0];
            }

            // Splits on spaces and drops empty entries, which handles the trailing space that
            // PalmJet writes. Each entry must be valid Base64 or FromBase64String throws.
            var palms = palmsData.Split(new []{' '}, StringSplitOptions.RemoveEmptyEntries);
            var templates = new TemplateDataPrivate[palms.Length];

            for (int i = 0; i < palms.Length; i++)
            {
                var p = Convert.FromBase64String(palms[i]);

                templates[i] = new TemplateDataPrivate() { size = p.Length, user_id = id };

                templates[i].data = Marshal.AllocHGlobal(p.Length);

                Marshal.Copy(p, 0, templates[i].data, p.Length);
            }

            return templates;
        }

        internal void SetupUser(User user, String palmsData)
        {
            if (user == null || _sdkHandle == IntPtr.Zero)
                return;
            
            _sync[user] = updackUserPalmStructs(user, palmsData);
        }

        private static void freePalmsHGlobals(TemplateDataPrivate[] templates)
        {
            foreach (var t in templates)
            {
                Marshal.FreeHGlobal(t.data);
            }
        }

        private void freeRemovedPalms(TemplateDataPrivate[] templates)
        {
            // The write lock waits until every running identification has released its read lock,
            // so native code never reads freed memory.
            _templatesLock.EnterWriteLock();
            try
            {
                freePalmsHGlobals(templates);
            }
            finally
            {
                _templatesLock.ExitWriteLock();
            }
        }

        internal void UpdateUser(User userOld, User userNew)
        {
            if (_sdkHandle != IntPtr.Zero && userOld != null && _sync.ContainsKey(userOld))
            {
                TemplateDataPrivate[] prev;
                // The entry was found just before, so a failed remove means it was taken out in
                // between. That is reported by throwing.
                if (!_sync.TryRemove(userOld, out prev))
                    throw new InvalidOperationException("Cann`t remove palm");

                if (userNew != null)
                {
                    freeRemovedPalms(prev);
                    // The new entry is built from the "palm_veins" extended parameter and must be
                    // in the same Base64 form.
                    _sync[userNew] = updackUserPalmStructs(userNew, userNew.ExtendedParams["palm_veins"]);
                }
                else
                {
                    freeRemovedPalms(prev);
                }
            }
            else if (userNew != null)
            {
                // An old user that is absent or not cached is treated as a plain add.
                _sync[userNew] = updackUserPalmStructs(userNew, userNew.ExtendedParams["palm_veins"]);
            }
        }

        internal bool TryIdentify(byte[] templateData, User expectedUser)
        {
            if (_sdkHandle == IntPtr.Zero)
            {
                Trace.WriteLine("bsveins: identification server failed because SDK not inited!");
                return false;
            }

            // Compares only against this user's own templates, one to many.
            if (!_sync.ContainsKey(expectedUser))
            {
                Trace.WriteLine("bsveins: identification failed. User absent!");
                return false;
            }

            var t = new TemplateDataPrivate()
            {
                size = templateData.Length
            };
            // The probe is copied into unmanaged memory for the SDK and freed after the match.
            t.data = Marshal.AllocHGlobal(templateData.Length);
            Marshal.Copy(templateData, 0, t.data, templateData.Length);

            var w = new Stopwatch();
            w.Start();
            bool result;
            _templatesLock.EnterReadLock();
            try
            {
                result = PVSWrapper.Identify(_sdkHandle, ref t, _sync[expectedUser]);
            }
            finally
            {
                _templatesLock.ExitReadLock();
            }
            w.Stop();
            Trace.WriteLine(String.Format("bsveins: palm identification stopwatch ({0})", w.ElapsedMilliseconds));

            Marshal.FreeHGlobal(t.data);

            return result;
        }

        internal bool TryIdentify(byte[] templateData, out User user)
        {
            if (_sdkHandle == IntPtr.Zero)
            {
                Trace.WriteLine("bsveins: identification server failed because SDK not inited!");
                user = null;
                return false;
            }

            var templateDataPrivate = new TemplateDataPrivate()
            {
                size = templateData.Length
            };
            templateDataPrivate.data = Marshal.AllocHGlobal(templateData.Length);
            Marshal.Copy(templateData, 0, templateDataPrivate.data, templateData.Length);

            var w = new Stopwatch();
            w.Start();
            KeyValuePair<User, TemplateDataPrivate[]> result;
            _templatesLock.EnterReadLock();
            try
            {
                // Searches all users in parallel under one read lock. The first match found wins,
                // and which of several matching users comes back is not fixed.
                result = _sync.AsParallel().FirstOrDefault(
                    p => PVSWrapper.Identify(_sdkHandle, ref templateDataPrivate, p.Value));
            }
            finally
            {
                _templatesLock.ExitReadLock();
            }
            w.Stop();
            Trace.WriteLine(String.Format("bsveins: palm identification stopwatch ({0})",
                w.ElapsedMilliseconds));

            Marshal.FreeHGlobal(templateDataPrivate.data);

            user = result.Key;
            // A default pair has a null key, so "no match" comes out as false with a null user.
            return user != null;
        }

        internal ConcurrentDictionary<User, TemplateDataPrivate[]> GetUsersBiometrics()
        {
            // Returns the live dictionary, not a copy.
            return _sync;
        }

        internal TemplateDataPrivate[] GetPalmTemplates(User user)
        {
            if (!_sync.ContainsKey(user))
            {
                return new TemplateDataPrivate[0];
            }

            return _sync[user];
        }

        internal Int32 GetUsersCount()
        {
            return _sync.Count;
        }        
    }
}
