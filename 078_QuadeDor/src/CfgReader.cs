/*
 * Reads a panel's configuration through a Connector on a background thread and reports progress,
 * results and failures through OnConfigEvent. Start picks one of three read modes, and readProc
 * runs it, then raises a completion event carrying the shared _cfg tree, or Failed. Each step
 * sends requests with DoCommandSync and returns a tri-state bool?: true to go on, false when a
 * reply is missing, and null once Stop has set _stopped. check passes false or null straight back
 * up, so the whole chain ends at once.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace QuadeDor
{
    internal class CfgReader
    {
        internal CfgReader(Connector comm)
        {
            _comm = comm;
        }

        internal event EventHandler<CfgEvent> OnConfigEvent;
        private void doConfigEvent(CfgEvent.EventType type,
            Cfg cfg = null, string info = "")
        {
            if(OnConfigEvent != null)
                OnConfigEvent(this, new CfgEvent(type, cfg, info));
        }
        private void doConfigEvent(string info)
        {
            if(OnConfigEvent != null)
                OnConfigEvent(this, new CfgEvent(CfgEvent.EventType.Log, null, info));
        }
        /// <summary>
        /// Reads the devices of one loop with two requests per device. The first reply gives zone,
        /// type and on/off state, and the second gives the text from bytes 2 through 61. Returns
        /// null if stopped or false on the first missing reply; devices added so far stay in the
        /// list.
        /// </summary>
        private bool? readLoopDevices(Cfg cfg, Cfg.Loop loop)
        {
            doConfigEvent(string.Format(midedex_run.Properties.Resources.ReadLoopDevsFmt,
                loop.Number.ToString(), loop.DevCount));
            // Device numbers start at 1 and stop at 125 even if DevCount is larger; a DevCount of
            // 0 sends nothing and returns true.
            for(int i = 0, j = 1;i < loop.DevCount && j <= 125;i++, j++)
            {
                if(_stopped) return null;
                // The loop number goes out zero-based, so loop 1 is sent as 0.
                Packet req = Packet.CreateRequest(_addr, 0x41, (byte)(loop.Number - 1), (byte)(j), cfg.SubAddress);
                Packet res = _comm.DoCommandSync(req);
                if(res == null) return false;
                Packet req2 = Packet.CreateRequest(_addr, 0x42, (byte)(loop.Number - 1), (byte)(j), cfg.SubAddress);
                Packet res2 = _comm.DoCommandSync(req2);
                if(res2 == null) return false;
                loop.Devices.Add(new Cfg.Device((byte)(j), loop, res.Data[0xd], res.Data[0xa],
                    MidedexUtils.DecodeMidedexString(res2.Data.GetRange(2, 60)), res.Data[0xe] == 0));
            }
            return true;
        }
        private bool? readLoops(Cfg cfg, byte count)
        {
            doConfigEvent(midedex_run.Properties.Resources.ReadingLoops);
            // Exactly two loops are read, indexes 0 and 1. They become loops 1 and 2, each with
            // the device count from byte 2 of its reply.
            for(byte i = 0;i < 2;i++)
            {
                if(_stopped) return null;
                Packet res = _comm.DoCommandSync(Packet.CreateRequest(_addr, 0x43, i, 0, cfg.SubAddress));
                if(res == null) return false;
                cfg.Loops.Add(new Cfg.Loop((byte)(i + 1), res.Data[2]));
            }
            return true;
        }
        private bool? readZones(Cfg cfg, byte count)
        {
            doConfigEvent(midedex_run.Properties.Resources.ReadingZones);
            for(byte i = 1;i <= count;i++)
            {
                if(_stopped) return null;
                // Zones are numbered from 1. The reply to this first request only has to arrive;
                // the zone text comes from bytes 2 through 61 of the second reply.
                if(_comm.DoCommandSync(Packet.CreateRequest(_addr, 0x44, i, 0, cfg.SubAddress)) == null) return false;
                Packet res = _comm.DoCommandSync(Packet.CreateRequest(_addr, 0x45, i, 0, cfg.SubAddress));
                if(res == null) return false;
                cfg.Zones.Add(new Cfg.Zone(i, MidedexUtils.DecodeMidedexString(res.Data.GetRange(2, 60))));
            }
            return true;
        }
        private bool? findSubPanels(Cfg cfg, byte count)
        {
            doConfigEvent(midedex_run.Properties.Resources.SearchingSlaves);
            for(byte i = 0;i < count;i++)
            {
                if(_stopped) return null;
                Packet res = _comm.DoCommandSync(Packet.CreateRequest(_addr, 0x49, 0, 0, (byte)(i + 1)));
                if(res == null) return false;
                // The panel address is big-endian across bytes 0x26 and 0x27: for example, 0x04
                // and 0xD2 give 0x04D2, which is 1234.
                ushort panelAddr = (ushort)((res.Data[0x26] << 8) | res.Data[0x27]);
                cfg.SubPanels.Add(new Cfg(panelAddr, MidedexUtils.DecodeMidedexString(res.Data.GetRange(0xd, 21)), (byte)(i + 1)));
            }
            return true;
        }
        private bool? readSinglePanel(Cfg panel)
        {
            if(_stopped) return null;
            bool? res = null;
            doConfigEvent(string.Format(midedex_run.Properties.Resources.ReadingSlaveFmt,
                panel.SubAddress.ToString(), panel.PanelName));
            Packet pack = _comm.DoCommandSync(Packet.CreateRequest(_addr, 0x48, 0, 0, panel.SubAddress));
            if(pack == null) return false;
            byte loops = pack.Data[6];
            byte zones = pack.Data[8];
            // Loops and their devices are read before zones. readZones' result is returned as is,
            // so its true, false or null becomes this panel's result.
            if(!check(readLoops(panel, loops), out res)) return res;
            foreach(Cfg.Loop l in panel.Loops)
                if(!check(readLoopDevices(panel, l), out res)) return res;
            return readZones(panel, zones);

        }
        private void readProc(object type)
        {
            try
            {
                bool? res = null;
                CfgEvent.EventType et = CfgEvent.EventType.CompletedFull;
                switch((CfgReadTypes)type)
                {
                case CfgReadTypes.Full:
                    res = readMasterPanelFull(); break;
                case CfgReadTypes.Panel:
                    et = CfgEvent.EventType.CompletedPanel;
                    res = readPanelCfg(); break;
                case CfgReadTypes.Panels:
                    et = CfgEvent.EventType.CompletedPanels;
                    res = readPanelsCfg(); break;
                }

                // A null result means Stop ended the read. No event is raised here, because Stop
                // raises Interrupted itself.
                if(res != null && res.Value == true)
                    doConfigEvent(et, _cfg, midedex_run.Properties.Resources.CfgReaded);
                else if(res != null && res.Value == false)
                    doConfigEvent(CfgEvent.EventType.Failed);
                _stopped = true;
            }
            catch(Exception e)
            {
                doConfigEvent(midedex_run.Properties.Resources.CfgFailed);
                // Failed is skipped when _stopped is already set, because Stop then reports
                // Interrupted.
                if(!_stopped)
                    doConfigEvent(CfgEvent.EventType.Failed);
                Trace.WriteLine("uni cfg fail: " + e.ToString());
            }
        }
        internal void Stop()
        {
            // Returns at once when no read is running. Otherwise it sets _stopped so the loops
            // return null at their next check, waits up to five seconds, aborts the thread if it
            // has not finished, and then raises Interrupted.
            if(_proc == null || !_proc.IsAlive)
                return;
            _stopped = true;
            if(!_proc.Join(5000))
                _proc.Abort();
            doConfigEvent(CfgEvent.EventType.Interrupted, info: midedex_run.Properties.Resources.CfgInterrupted);
        }
        internal void Start(CfgReadTypes type, ushort addr, byte subAddr, byte loop = 0)
        {
            // A Start while a read is running is ignored; the parameters go into fields that the
            // worker thread reads.
            if(_proc != null && _proc.IsAlive)
                return;
            _addr       = addr;
            _subAddr    = subAddr;
            _loop       = loop;
            _stopped    = false;
            _proc = new Thread(readProc);
            _proc.Start(type);
        }

        /// <summary>
        /// Copies res to back for the caller to return and reports whether the chain may go on;
        /// both false and null stop it.
        /// </summary>
        private bool check(bool? res, out bool? back)
        {
            back = res;
            return res != null && res.Value;
        }

        private bool? readMasterPanelFull()
        {
            bool? res = null;
            doConfigEvent(midedex_run.Properties.Resources.ReadingMaster);
            // Both requests are sent before either reply is checked. Loop and zone counts come
            // from bytes 6 and 8 of the first reply, and the sub-panel count and name come from
            // the second.
            Packet pack = _comm.DoCommandSync(Packet.CreateRequest(_addr, 0x48, 0, 0, 0));
            Packet search = _comm.DoCommandSync(Packet.CreateRequest(_addr, 0x49, 0, 0, 0));
            if(pack == null || search == null) return false;
            byte loops = pack.Data[6];
            byte zones = pack.Data[8];
            byte subPanels = search.Data[2];
            string pName = MidedexUtils.DecodeMidedexString(search.Data.GetRange(0xd, 21));
            if(string.IsNullOrEmpty(pName)) return false;
            if(_stopped) return null;
            _cfg = new Cfg(_addr, pName, _subAddr);
            doConfigEvent(string.Format(midedex_run.Properties.Resources.PanelInfoFmt,
                pName, loops, zones, subPanels));
            // The order is master loops, their devices, zones, the sub-panel list, and then each
            // sub-panel in full through readSinglePanel; any false or null ends the read with that
            // value.
            if(!check(readLoops(_cfg, loops), out res)) return res;
            foreach(Cfg.Loop l in _cfg.Loops)
                if(!check(readLoopDevices(_cfg, l), out res)) return res;
            if(!check(readZones(_cfg, zones), out res)) return res;
            if(!check(findSubPanels(_cfg, subPanels), out res)) return res;
            foreach(Cfg c in _cfg.SubPanels)
                if(!check(readSinglePanel(c), out res)) return res;
            return true;
        }
        private bool? readPanelCfg()
        {
            if(_stopped) return null;
            // Reads only the sub-panel at _subAddr: the search reply gives its address and name,
            // and then readSinglePanel fills in loops, devices and zones.
            Packet search = _comm.DoCommandSync(Packet.CreateRequest(_addr, 0x49, 0, 0, _subAddr));
            if(search == null) return false;
            ushort panelAddr = (ushort)((search.Data[0x26] << 8) | search.Data[0x27]);
            _cfg = new Cfg(panelAddr, MidedexUtils.DecodeMidedexString(search.Data.GetRange(0xd, 21)), _subAddr);
            return readSinglePanel(_cfg);
        }
        private bool? readPanelsCfg()
        {
            doConfigEvent(midedex_run.Properties.Resources.ReadingMaster);
            Packet search = _comm.DoCommandSync(Packet.CreateRequest(_addr, 0x49, 0, 0, 0));
            if(search == null) return false;
            string pName = MidedexUtils.DecodeMidedexString(search.Data.GetRange(0xd, 21));
            if(string.IsNullOrEmpty(pName)) return false;
            _cfg = new Cfg(_addr, pName, 0);
            // Only the master's name and its sub-panel list are read here, with no loops, devices
            // or zones; the sub-panel count comes from byte 2 of the reply.
            return findSubPanels(_cfg, search.Data[2]);
        }

        private Cfg             _cfg;
        /// <summary>
        /// Starts true, so nothing counts as running; Start clears it, and Stop or a finished read
        /// sets it.
        /// </summary>
        private bool            _stopped    = true;
        private ushort          _addr       = 0x4d2;
        private Thread          _proc       = null;
        private Connector       _comm       = null;
        private byte            _subAddr    = 0;
        private byte            _loop       = 0;
    }
}
