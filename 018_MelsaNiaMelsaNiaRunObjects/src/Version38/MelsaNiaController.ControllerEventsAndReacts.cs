/*
 * Turns controller event rows read from MySQL into Msg objects and dispatches the reacts and
 * queued commands for one controller. parseControllerEvent builds each Msg from a row: it sets the
 * date, time and optional card text, then rewrites param0 for some event codes using KONE group
 * settings and virtual reader names. The react handlers cover virtual readers, IoxWinda children
 * and the controller itself; each reports back through _dataHolder.SendCommandResult or an event.
 * ExecuteSprCommands drains _dataHolder.SprCommands only while the link is set, and yields as soon
 * as reacts are waiting. _dataHolder, _dbConnection and _eventSender are the state these methods
 * share.
 */
using DRAREREX.Extensions;
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Controller;
using MelsaNia.MelsaNiaRun.Exceptions;
using MelsaNia.MelsaNiaRun.Extensions;
using MelsaNia.MelsaNiaRun.Extentions;
using MelsaNia.MelsaNiaRun.LogStorage;
using MelsaNia.MelsaNiaRun.Objects.DistributedCommands;
using MelsaNia.MelsaNiaRun.Objects.KONE;
using MelsaNia.MelsaNiaRun.Objects.Version38.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.ServerFacade;
using MelsaNia.MelsaNiaRun.Tables.InputStates;
using MelsaNia.MelsaNiaRun.Tables.Properties;
using MelsaNia.MelsaNiaRun.UsersStorage;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
  public partial class MelsaNiaController : IVersionSpecific
  {
    // Parsing controller event -- BEGIN

    private Msg parseControllerEvent(MySqlDataReader sqlReader, bool addCardInfo = false)
    {
      // int.Parse throws if the id or event code column is not numeric, so a malformed row aborts
      // the whole parse.
      int eventId = int.Parse(sqlReader["id"].ToString());
      int eventCode = int.Parse(sqlReader["kod_zdarzenia"].ToString());
      // The event code, as text, becomes the Msg action, so every downstream consumer keys on it.
      Msg msg = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, eventCode.ToString());
      // dane1 is the default param0; the switch below can overwrite it, prefix it or append to it.
      msg.SetParam("param0", sqlReader["dane1"].ToString());
      setDateAndTime(sqlReader, msg);
      if (addCardInfo)
      {
        string numString = sqlReader["numer"].ToString();
        string prefix = sqlReader["prefix"].ToString();
        ulong cardNumber;
        ulong cardSeries;
        SprParser.Get().CardConverter.FromController(numString, prefix, out cardNumber, out cardSeries);
        // A converted series 12 and number 3456 give param3 "(12) 3456".
        msg.SetParam("param3", string.Format("({0}) {1}", cardSeries, cardNumber));
      }

      switch (eventCode)
      {
        case 215:
        case 216:
          // dane1 holds tenths of a volt: "123" gives 12.3, shown as "12.3V". Convert.ToUInt32
          // throws on a negative or non-numeric value.
          float voltage = Convert.ToUInt32(sqlReader["dane1"].ToString()) / 10f;
          msg.SetParam("param0", voltage.ToString("0.0") + "V");
          break;

        case 8033:
          // dane1 is an underscore-separated token list, replaced here by a comma-separated list
          // of resolved names.
          msg.SetParam("param0", getVirtualReadersNames(sqlReader["dane1"].ToString()));
          break;

        case 8053:
        case 8054:
        case 8055:
        case 8056:
        case 8057:
        case 8058:
        case 8059:
        case 8060:
        case 8061:
        case 8062:
        case 8063:
        case 8064:
        case 8065:
        case 8066:
        case 8067:
        case 8068:
        case 8069:
        case 8070:
        case 8071:
        case 8072:
        case 8073:
        case 8077:
          int groupControllerId;
          // d1 carries the group controller number for all these codes; if it does not parse,
          // param0 stays as dane1 and none of the extra text is added.
          if (int.TryParse(sqlReader["d1"].ToString(), out groupControllerId))
          {
            // The group is looked up by this controller's _kone_group parameter. When it is null,
            // naming is skipped, but the 8059, 8054/8055 and 8077 detail texts below are still
            // added.
            var koneGroup = Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));
            if (koneGroup != null)
            {
              // For these six codes d2 names a terminal. 8065 and 8066 search the COP list by
              // _elevator_id; the other four search the DOP list by _terminal_id.
              if (eventCode == 8061 || eventCode == 8062 || eventCode == 8065 || eventCode == 8066 ||
                  eventCode == 8067 || eventCode == 8068)
              {
                var paramSrc = eventCode == 8065 || eventCode == 8066
                  ? "MELSANIA_KONE_GROUP_COP"
                  : "MELSANIA_KONE_GROUP_DOP";
                var paramName = eventCode == 8065 || eventCode == 8066 ? "_elevator_id" : "_terminal_id";
                var dopCopId = sqlReader["d2"].ToString();
                var dopCop =
                  koneGroup[paramSrc].Find(dc => dc.GetParam(paramName) == dopCopId);
                // With no match, param0 keeps the dane1 value set earlier.
                if (dopCop != null)
                {
                  msg.SetParam("param0", dopCop.GetParam("objname"));
                }
              }
              // The group controller is matched by comparing the number derived from its SourceId
              // with d1.
              var controller =
                koneGroup["MELSANIA_KONE_GROUP_CONTROLLER"].Find(c1 =>
                  getControllerNumber(c1.SourceId) == groupControllerId);
              if (controller != null)
              {
                if (eventCode == 8073)
                {
                  msg.SetParam("param0",
                               string.Format("{0}:{1}", controller.GetParam("_ip"),
                                             controller.GetParam("_port")));
                }

                if (eventCode == 8059)
                {
                  // 8059 clears param0 so the bracketed name starts the text; the 8059 detail text
                  // is appended after it further down.
                  msg.SetParam("param0", string.Empty);
                }

                // The controller name is appended in brackets: param0 "Lobby" with objname "Ctrl1"
                // gives "Lobby [Ctrl1]", and an empty param0 gives just "[Ctrl1]".
                msg.SetParam("param0",
                             (msg.GetParam("param0").Trim() == string.Empty ? "" : msg.GetParam("param0") + " ") +
                             string.Format("[{0}]", controller.GetParam("objname")));
              }
            }

            if (eventCode == 8059)
            {
              int r8059;
              // dane1 values 2 to 9 select a detail text; any other value adds nothing.
              if (int.TryParse(sqlReader["dane1"].ToString(), out r8059))
              {
                var s8059 = string.Empty;

                switch (r8059)
                {
                  case 2:
                    s8059 = Resources.EVENT8059_2;
                  break;
                  case 3:
                    s8059 = Resources.EVENT8059_3;
                    break;
                  case 4:
                    s8059 = Resources.EVENT8059_4;
                    break;
                  case 5:
                    s8059 = Resources.EVENT8059_5;
                    break;
                  case 6:
                    s8059 = Resources.EVENT8059_6;
                    break;
                  case 7:
                    s8059 = Resources.EVENT8059_7;
                    break;
                  case 8:
                    s8059 = Resources.EVENT8059_8;
                    break;
                  case 9:
                    s8059 = Resources.EVENT8059_9;
                    break;
                }

                if (s8059 != string.Empty)
                {
                  // The result is param0, a space, then the detail, for example "[Ctrl1] " plus
                  // the EVENT8059_3 text.
                  msg.SetParam("param0", msg.GetParam("param0") + " " + s8059);
                }
              }
            }
            else if (eventCode == 8054 || eventCode == 8055)
            {
              // For 8054 and 8055 the detail comes from d2, not dane1, and only the values 0 to 7
              // have text.
              var s = string.Empty;
              int r;
              if (int.TryParse(sqlReader["d2"].ToString(), out r))
              {
                switch (r)
                {
                  case 0:
                    s = Resources.EVENT8054_0;
                    break;
                  case 1:
                    s = Resources.EVENT8054_1;
                    break;
                  case 2:
                    s = Resources.EVENT8054_2;
                    break;
                  case 3:
                    s = Resources.EVENT8054_3;
                    break;
                  case 4:
                    s = Resources.EVENT8054_4;
                    break;
                  case 5:
                    s = Resources.EVENT8054_5;
                    break;
                  case 6:
                    s = Resources.EVENT8054_6;
                    break;
                  case 7:
                    s = Resources.EVENT8054_7;
                    break;
                }
                if (s != string.Empty)
                {
                  msg.SetParam("param0", msg.GetParam("param0") + " " + s);
                }
              }
            }

            if (eventCode == 8077)
            {
              string s2 = string.Empty;
              int r2;
              // For 8077 the value 1 to 10 is read from dane2; if dane2 does not parse, s2 stays
              // empty and param0 is left unchanged.
              if (int.TryParse(sqlReader["dane2"].ToString(), out r2))
              {
                switch (r2)
                {
                  case 1:
                    s2 = Resources.EVENT8077_1;
                    break;
                  case 2:
                    s2 = Resources.EVENT8077_2;
                    break;
                  case 3:
                    s2 = Resources.EVENT8077_3;
                    break;
                  case 4:
                    s2 = Resources.EVENT8077_4;
                    break;
                  case 5:
                    s2 = Resources.EVENT8077_5;
                    break;
                  case 6:
                    s2 = Resources.EVENT8077_6;
                    break;
                  case 7:
                    s2 = Resources.EVENT8077_7;
                    break;
                  case 8:
                    s2 = Resources.EVENT8077_8;
                    break;
                  case 9:
                    s2 = Resources.EVENT8077_9;
                    break;
                  case 10:
                    s2 = Resources.EVENT8077_10;
                    break;
                }
              }
              if (s2 != string.Empty)
              {
                // Unlike the other codes, this detail is put in front of param0.
                msg.SetParam("param0", s2 + " " + msg.GetParam("param0"));
              }
            }
          }
          break;

          #region Events for SIST

        case 8511:
          msg.SetParam("param0", sqlReader["dane1"].ToString());
          Program.Log.Info("Force update configuration and send accounts after DB recovery");
          // These three reacts are addressed to this controller and run later through the react
          // queue, in the order SEND_CFG, SEND_ACCOUNTS, SEND_CFG.
          _dataHolder.Reacts.Enqueue(new Msg(_dataHolder.Params.Value.SourceType,
            _dataHolder.Params.Value.SourceId, "SEND_CFG"));
          _dataHolder.Reacts.Enqueue(new Msg(_dataHolder.Params.Value.SourceType,
            _dataHolder.Params.Value.SourceId, "SEND_ACCOUNTS"));
          _dataHolder.Reacts.Enqueue(new Msg(_dataHolder.Params.Value.SourceType,
            _dataHolder.Params.Value.SourceId, "SEND_CFG"));
          break;

          #endregion

        default:
          // Every unlisted code keeps dane1 unchanged as param0.
          msg.SetParam("param0", sqlReader["dane1"].ToString());
          break;
      }

      return msg;
    }

    private string getVirtualReadersNames(string str)
    {
      // RemoveEmptyEntries drops the empty pieces made by doubled or edge underscores, so each
      // later x[0] access has at least one character to read.
      var virtualReadersInt = str.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries).ToList();
      //floors
      var floorInts = virtualReadersInt.Where(x => x[0] == 'F').Select(x => int.Parse(x.Replace("F", string.Empty)))
          .ToList();
      floorInts.Sort();

      // Output order is floors ascending, then C tokens ascending, then the rest in input order:
      // "12_F3_C2_F1" gives F1, F3, C2, 12.
      List<string> virtualReaders =
          floorInts.Select(x => "F" + x).ToList();

      //controller terminals
      var ctInts = virtualReadersInt.Where(x => x[0] == 'C').Select(x => int.Parse(x.Replace("C", string.Empty)))
          .ToList();
      ctInts.Sort();
      var ctStrs = ctInts.Select(x => "C" + x);

      //virtual readers
      List<string> vr = virtualReadersInt.Where(x => x[0] != 'C' && x[0] != 'F').ToList();

      virtualReaders.AddRange(ctStrs);
      virtualReaders.AddRange(vr);

      var eventsWithVrNames = new System.Text.StringBuilder();

      // All virtual readers are fetched once per call and then searched by number in memory.
      var allVR = findAllVirtualReaders();
      // This marks where the most recently appended name starts, so that name can be cut off when
      // the ellipsis does not fit.
      int lastAddedDelimeterPosition = 0;

      var koneGroup = Storage.Inst.GetKoneGroupSettings(_dataHolder.Params.Value.GetParam("_kone_group"));

      foreach (var virtualReader in virtualReaders)
      {
        string virtualReaderName;
        int vrNumber;

        if (virtualReader[0] == 'F')
        {
          // Without a KONE group, floor and C tokens are shown as raw, for example "F3".
          if (koneGroup == null)
          {
            virtualReaderName = virtualReader;
          }
          else
          {
            var floorId = virtualReader.Substring(1);
            // circuitName is always empty here, so the name is just the floor objname.
            var circuitName = string.Empty;
            var floor = koneGroup["MELSANIA_KONE_GROUP_FLOOR"].Find(f1 => f1.GetParam("_floor_id") == floorId);
            if (floor == null)
            {
              virtualReaderName = virtualReader;
            }
            else
            {
              virtualReaderName = floor.GetParam("objname") + circuitName;
            }
          }
        }
        else if (virtualReader[0] == 'C')
        {
          if (koneGroup == null)
          {
            virtualReaderName = virtualReader;
          }
          else
          {
            var ctId = virtualReader.Substring(1);

            var circuitName = string.Empty;

            var ct = koneGroup["MELSANIA_KONE_GROUP_CT"].Find(ct1 => ct1.GetParam("_number") == ctId);
            if (ct == null)
            {
              // A C token is first matched against _number and, only if that fails, against
              // _number_bypass.
              ct = koneGroup["MELSANIA_KONE_GROUP_CT"].Find(ct1 => ct1.GetParam("_number_bypass") == ctId);
            }

            if (ct == null)
            {
              virtualReaderName = virtualReader;
            }
            else
            {
              virtualReaderName = ct.GetParam("objname") + circuitName;
            }
          }
        }
        else if (int.TryParse(virtualReader, out vrNumber))
        {
          // Numeric tokens match only readers that have a Number; unmatched or non-numeric tokens
          // are shown raw.
          var foundVR = allVR.FirstOrDefault(_vr => _vr.Number.HasValue && _vr.Number.Value == vrNumber);
          if (foundVR == null)
          {
            virtualReaderName = virtualReader;
          }
          else
          {
            virtualReaderName = foundVR.Parameters.GetParam("name");
          }
        }
        else
        {
          virtualReaderName = virtualReader;
        }
        var limit = 225; //255 maximum 
        // A name fits if it is the first one and at most 225 characters long, or if the current
        // text, plus 2 for ", ", plus the name stays within 225. Otherwise the list is cut short
        // and "(...)" is appended.
        if (!(eventsWithVrNames.Length == 0 && virtualReaderName.Length <= limit ||
              eventsWithVrNames.Length + virtualReaderName.Length + 2 <= limit))
        {
          // With 222 characters built, 222 + 5 > 225, so the last name is removed from its start
          // position. The ", " before it stays, giving for example "A, (...)". A first name over
          // 225 characters returns just "(...)".
          if (eventsWithVrNames.Length + 5 > limit)
          {
            eventsWithVrNames.Remove(lastAddedDelimeterPosition, eventsWithVrNames.Length - lastAddedDelimeterPosition);
          }

          return eventsWithVrNames.Append("(...)").ToString();
        }
        else
        {
          if (eventsWithVrNames.Length > 0)
          {
            eventsWithVrNames.Append(", ");
          }

          lastAddedDelimeterPosition = eventsWithVrNames.Length;
          eventsWithVrNames.Append(virtualReaderName);
        }
      }


      // An input with no tokens returns an empty string.
      return eventsWithVrNames.ToString();
    }

    private DateTime setDateAndTime(MySqlDataReader sqlReader, Msg msg)
    {
      // DateTime.Parse uses the current culture, so the czas text must be in a form that culture
      // accepts, or this throws.
      var dateTime = DateTime.Parse(sqlReader["czas"].ToString());
      // The date and time go out as separate params, for example "05-03-24" and "14:07:09".
      msg.SetParam("date", dateTime.ToString("dd-MM-yy"));
      msg.SetParam("time", dateTime.ToString("HH:mm:ss"));
      return dateTime;
    }

    // Parsing controller event -- END

    #region Handle new reacts -- BEGIN

    private void handleVirtualReaderReact(Msg msg)
    {
      // The owning IoxWinda is found through cyrovex_parent_id. If it is missing, no command
      // result is sent at all.
      var iwinda = findChild<IoxWinda>(msg.GetParam("cyrovex_parent_id"));
      if (iwinda == null)
      {
        Program.Log.ErrorFormat("Failed to handle react. IoxWinda was not found. Msg: {0}", msg.ToString());
        return;
      }

      bool? commandResult = null;

      switch (msg.Action)
      {
        case "INIT":
          // The new reader gets the event sender and the parent's current link state.
          iwinda.VirtualReaders.Add(msg.SourceId, new VirtualReader(msg,_eventSender,iwinda.LinkState));
          break;
        case "SET_PARAMS":
          // SET_PARAMS, DELETE and DISABLE_OBJ do nothing for an unknown SourceId, and their
          // result stays null.
          if (iwinda.VirtualReaders.ContainsKey(msg.SourceId))
          {
            iwinda.VirtualReaders[msg.SourceId].Parameters = msg;
          }

          break;
        case "DELETE":
        case "DISABLE_OBJ":
          if (iwinda.VirtualReaders.ContainsKey(msg.SourceId))
          {
            iwinda.VirtualReaders.Remove(msg.SourceId);
          }

          break;
        case "OPEN_FOR_TIME":
        case "OPEN":
        case "CLOSE":
        case "LOCK":
        case "UNLOCK":
          // Only the door-style commands produce a true or false result; it comes from the
          // database write below.
          commandResult = sendVirtualReaderCommand(msg);
          break;
      }

      // A result is sent for every action that gets past the parent lookup, null included.
      _dataHolder.SendCommandResult(msg, commandResult);
    }

    private bool? sendVirtualReaderCommand(Msg msg)
    {
      // A reader that cannot be found, or that has no Number, fails at once, because the UPDATE
      // needs its number.
      var vr = findVirtualReader(msg.SourceId);
      if (vr == null)
      {
        return false;
      }

      if (vr.Number.HasValue == false)
      {
        return false;
      }

      try
      {
        using (var cmd = _dbConnection.CreateCommand())
        {
          // The command code is looked up from the action and written with the requesting user_id
          // into the row for the reader's number. An action missing from READER_REACT_TO_CODE
          // throws and is caught below.
          cmd.CommandText = string.Format("UPDATE {0} SET {1} = {2}, {3} = {4} WHERE {5} = {6}",
            "kdVirtualReaders", "commandRdr", READER_REACT_TO_CODE[msg.Action],
            "commandRdrId", msg.GetParamAsInt32("user_id"), "numVirtualRdr", vr.Number.Value);
          DbUtils.ExecuteNonQueryAndLog(cmd);
        }

        // After the row update, kdReaders is flagged in kdUpdateConf with 3, and the result of
        // that flagging becomes the command result.
        return DbUtils.UpdateField(_dbConnection, "kdUpdateConf", "kdReaders", 3);
      }
      catch (Exception exc)
      {
        // Any database or lookup exception is logged and reported as false.
        Program.Log.ErrorFormat("Failed to execute command. Exception: {0}", exc.ToString());
        return false;
      }
    }

    private void handleIoxWindaReact(Msg msg)
    {
      // All handling is in handleBaseChildReact; a false return only ends this method early.
      if (handleBaseChildReact<IoxWinda>(msg) == false)
      {
        return;
      }
    }

    #endregion Handle new reacts -- BEGIN

    #region Handle new spr parser commands BEGIN . Spr commnads are executed in DownloadSprThread

    void IVersionSpecific.ExecuteSprCommands()
    {
      // The second argument is true when more than four spr commands are queued at the start of
      // this run.
      _dataHolder.UpdateState(_dataHolder.State, _dataHolder.SprCommands.Count > 4);
      BaseSprCommand sprCommand;

      while (_dataHolder.SprCommands.TryDequeue(out sprCommand))
      {
        // While the link is not set, each dequeued command is reported with a CMD_FAIL event and
        // dropped, not requeued.
        if (_dataHolder.State != LinkState.LINK_SET)
        {
          Program.Log.ErrorFormat("Failed to execute spr command. {0}", buildParam0ForSprCommand(sprCommand));
          sendCommandFailForSprCommand(sprCommand);
          continue;
        }

        if (_dataHolder.StopThread)
        {
          // The +1 counts the command already dequeued, which is dropped along with the rest left
          // in the queue.
          Program.Log.WarnFormat("ExecuteSprcommands aborted. {0} commands left in queue",
            _dataHolder.SprCommands.Count + 1);
          return;
        }

        try
        {
          if (sprCommand is UserSprCommand)
          {
            var userSprCommand = sprCommand as UserSprCommand;
            // The last argument is true only when _generate_update_person_event equals 1.
            onUserDynamic(userSprCommand.OldUser, userSprCommand.NewUser, false,
              _dataHolder.Params.Value.GetParamAsInt32("_generate_update_person_event") == 1);
          }
          else if (sprCommand is TimezoneSprCommand)
          {
            var timezoneSprComand = sprCommand as TimezoneSprCommand;
            onTimeZoneDynamic(timezoneSprComand.OldTimezone, timezoneSprComand.NewTimezone);
          }
          else if (sprCommand is LevelSprCommand)
          {
            var levelSprComand = sprCommand as LevelSprCommand;
            onLevelDynamic(levelSprComand.OldLevel, levelSprComand.NewLevel);
          }
          else if (sprCommand is HolidaySprCommand)
          {
            var holidaySprCommand = sprCommand as HolidaySprCommand;
            onHolidaysDynamic(holidaySprCommand.Holidays);
          }
          else
          {
            Program.Log.WarnFormat("Unknown SprCommand: {0}", sprCommand.ToString());
            // An unknown command type ends the loop, and the remaining commands stay queued for a
            // later call.
            break;
          }

          // After each handled command, delayDissconnection is called with 20.
          delayDissconnection(20);
        }
        catch (Exception exc)
        {
          // Only exc.Message is logged, and the failure is reported as a CMD_FAIL event; the loop
          // then goes on to the next command.
          Program.Log.ErrorFormat("Failed to execute spr command. {0} Exception: {1}", buildParam0ForSprCommand(sprCommand),
            exc.Message);
          sendCommandFailForSprCommand(sprCommand);
        }

        // The method returns as soon as reacts are pending, leaving the rest of the spr commands
        // queued for a later call.
        if (_dataHolder.Reacts.Count > 0)
        {
          return;
        }
      }
    }

    void IVersionSpecific.ExecuteDistibutedCommands()
    {
      // Fetching distributed commands is handed entirely to the server facade, keyed by this
      // controller's SourceId.
      Server.Intstance.GetCommands(_dataHolder.Params.Value.SourceId);
    }

    private void sendCommandFailForSprCommand(BaseSprCommand sprCommand)
    {
      // The failure is sent as a CMD_FAIL event from this controller, with the command described
      // in param0.
      var msg = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "CMD_FAIL");

      var param0 = buildParam0ForSprCommand(sprCommand);
      msg.SetParam("param0", param0);
      _dataHolder.SendEvent(msg);
    }

    private string buildParam0ForSprCommand(BaseSprCommand sprCommand)
    {
      if (sprCommand is UserSprCommand)
      {
        var sprCommanduser = sprCommand as UserSprCommand;
        // The new value is preferred and the old one is the fallback. Level and holiday commands
        // fall through to an empty description.
        return (sprCommanduser.NewUser ?? sprCommanduser.OldUser).ToNiceString();
      }

      if (sprCommand is TimezoneSprCommand)
      {
        var timezoneSprComand = sprCommand as TimezoneSprCommand;
        return (timezoneSprComand.NewTimezone ?? timezoneSprComand.OldTimezone).ToNiceString();
      }

      return string.Empty;
    }

    #endregion Handle new spr parser commands END . Spr commnads are executed in DownloadSprThread

    #region Handle Controller react -- begin

    private void handleControllerReact(Msg react)
    {
      // The time is captured before any work, so the shared result call at the end reports when
      // the react started.
      var timeNow = (DateTime?)DateTime.Now;
      bool? commandResult = null;

      switch (react.Action)
      {
        // These first actions run regardless of link state; everything under default requires
        // LINK_SET.
        case "UPDATE_FIRMWARE":
          updateFirmware(react);
          return; // updateFirmware send command result by itsef !!!
        case "RESTART":
          commandResult = restartController();
          _dataHolder.SendCommandResult(react, commandResult);
          break;
        // Confirming an alarm receipt always reports success without contacting the controller.
        case "CONFIRM_ALARM_RECEIPT":
          commandResult = true;
          _dataHolder.SendCommandResult(react, commandResult);
          break;
        case "UPDATE_PARAMS":
          handleUpdateParams(react);
          _dataHolder.SendCommandResult(react, true);
          return;
        case "REBOOT_BY_SSH_CMD":
          // Each SSH action passes the name of the parameter holding the key to use. Watchdog
          // success adds a wait-for-reboot message.
          commandResult = rebootBySSHCmd("_cmd1_private_key");
          _dataHolder.SendCommandResult(react, commandResult);
          break;
        case "WATCHDOG_TEST_BY_SSH_CMD":
          commandResult = rebootBySSHCmd("_cmd2_private_key");

          string message = null;
          if (commandResult.HasValue && commandResult.Value)
          {
            message = Resources.WaitForControllerReboot;
          }

          _dataHolder.SendCommandResult(react, commandResult, message);
          break;
        case "GET_SSH_PORTS":
          // GET_SSH_PORTS answers with its own response event and sends no command result.
          responseToGetSshPortsReact(react);
          break;
        default:
          if (_dataHolder.State != LinkState.LINK_SET)
          {
            // Without a link, the inner actions fail with the LinkLost reason and never reach the
            // controller.
            _dataHolder.SendCommandResult(react, false, null, Resources.LinkLost);
            return;
          }

          switch (react.Action)
          {
            case "SET_PARAMS":
              sendControllerCfg();
              commandResult = true;
              break;
            case "SYNC":
              _dataHolder.SendCmdStartEvent(react);
              commandResult = sync();
              break;
            case "SEND_CFG":
              _dataHolder.SendCmdStartEvent(react);
              commandResult = sendCfg();
              break;
            case "SEND_ACCOUNTS":
              _dataHolder.SendCmdStartEvent(react);
              // The state is updated with true before a long operation and with false after it;
              // the same pair wraps CLEAR_ACCOUNTS and UPDATE_PERSONS.
              _dataHolder.UpdateState(_dataHolder.State, true);
              commandResult = sendAccounts();
              _dataHolder.UpdateState(_dataHolder.State, false);
              // DisableRightsSynchronizationAfterConnection is passed true when sending accounts
              // failed.
              DisableRightsSynchronizationAfterConnection(commandResult.Value == false);
              break;
            case "CLEAR_ACCOUNTS":
              _dataHolder.SendCmdStartEvent(react);
              _dataHolder.UpdateState(_dataHolder.State, true);
              commandResult = clearAccounts();
              _dataHolder.UpdateState(_dataHolder.State, false);
              if (commandResult.Value == false)
              {
                break;
              }

              // Only a successful clear calls DisableRightsSynchronizationAfterConnection(true); a
              // failed clear skips it.
              DisableRightsSynchronizationAfterConnection(true);
              break;
            case "SEND_TIME":
              commandResult = sendTime();
              break;
            case "RESTORE_FACTORY_SETTINGS":
              _dataHolder.SendCmdStartEvent(react);
              commandResult = restoreFactorySettings();
              break;
            case "DEC_ON":
            case "DEC_OFF":
            case "DEC_IMPULSE":
              // DEC actions return straight after sending their own result, so they skip the
              // shared timestamped call.
              commandResult = handleDecReact(react);
              _dataHolder.SendCommandResult(react, commandResult);
              return;
            case "UPDATE_PERSONS":
              _dataHolder.SendCmdStartEvent(react);
              _dataHolder.UpdateState(_dataHolder.State, true);
              commandResult = updatePersons();
              _dataHolder.UpdateState(_dataHolder.State, false);
              break;
            case "GET_FIRMWARE_INFO":
              commandResult = getFirmwareInfo();
              break;
            case "RESTART_KDAPP":
            case "RESTART_FULL":
              commandResult = handleRestartReact(react);
              break;
            case "SYNC_IDS":
              // SYNC_IDS leaves commandResult null; a failure is reported as a separate error
              // message instead.
              if (syncIds())
              {
                Program.Log.Info("Ids were synchronized");
              }
              else
              {
                _dataHolder.SendErrorMessage(Resources.FailSyncId);
              }

              break;
            case "GENERATE_NEW_RSA_KEYS":
              _dataHolder.SendCmdStartEvent(react);
              commandResult = generateNewRSAKeys();
              break;
            case "RESTART_CONNECTION":
              safeCloseAllConnectionsAndGenerateLinkLost(true, Resources.OnDemand);
              _dataHolder.SendCommandResult(react, true);
              break;
          }

          // Every inner action that reaches here, including unknown ones with a null result,
          // reports with the captured start time.
          _dataHolder.SendCommandResult(react, commandResult, null, null, timeNow);
          break;
      }
    }

    private void responseToGetSshPortsReact(Msg react)
    {
      // The react is copied by serialising it to a string and parsing it back, so editing the
      // response leaves the react unchanged.
      var response = new Msg(react.ToString());
      response.Action = "GET_SSH_PORTS_RESPONSE";

      var useSsh = _dataHolder.Params.Value.GetParamAsBool("_use_ssh");
      response.SetParam("_use_ssh", useSsh);

      // Port numbers are added only when SSH is enabled and the tunnel and its ports exist;
      // otherwise the response carries just _use_ssh.
      if (useSsh && _sshTunnel != null && _sshTunnel.SshPorts != null)
      {
        response.SetParam("_ssh_port_tcp", _sshTunnel.SshPorts.TcpPort);
        response.SetParam("_ssh_port_db", _sshTunnel.SshPorts.DbPort);
        response.SetParam("_ssh_port_web", _sshTunnel.SshPorts.WebPort);
      }

      _eventSender.SendEvent(response);
    }

    private void handleUpdateParams(Msg react)
    {
      // The copy keeps the react's params and carries the original type and id in objtype and
      // objid. It is then readdressed to CORE as UPDATE_OBJECT.
      var msg = new Msg(react.ToString());
      msg.SetParam("objtype", react.SourceType);
      msg.SetParam("objid", react.SourceId);
      msg.SourceType = "CORE";
      msg.SourceId = string.Empty;
      msg.Action = "UPDATE_OBJECT";
      _eventSender.SendEvent(msg);
    }

    private bool handleDecReact(Msg react)
    {
      MelsaNiaRun.Packets.Packet command;

      switch (react.Action)
      {
        case "DEC_ON":
          command = new DecOnPacket(1);
          break;
        case "DEC_OFF":
          command = new DecOffPacket(1);
          break;
        case "DEC_IMPULSE":
          var parsedTime = react.GetParamAsByte("time");
          // A time or count of 0 in the react falls back to the configured default: time 0 with
          // _dec_time 5 sends 5.
          var time = parsedTime == 0 ? _dataHolder.Params.Value.GetParamAsByte("_dec_time") : parsedTime;
          var parsedCount = react.GetParamAsByte("count");
          var count = parsedCount == 0 ? _dataHolder.Params.Value.GetParamAsByte("_dec_count") : parsedCount;
          command = new DecImpulsePacket(1, time, count);
          break;
        default:
          Program.Log.WarnFormat("Unknown command. Action: {0}", react.Action);
          return false;
      }

      // A null response and a response whose first byte is not 0 both count as failure.
      var response = executeCommand(command, 3, _dataHolder.IsAllLogLevel);

      if (response == null)
      {
        Program.Log.Error("Failed to handle dec command. No response");
        return false;
      }

      if (response.Command.Length == 0 || response.Command[0] != 0)
      {
        Program.Log.ErrorFormat("Failed to handle dec react. Bad response was received.");
        return false;
      }

      return true;
    }

    private bool handleRestartReact(Msg react)
    {
      MelsaNiaRun.Packets.Packet command;

      // On success the controller must echo the command id as the first response byte: 1 for
      // RESTART_KDAPP and 2 for RESTART_FULL.
      const byte COMMAND_ID_RESTART_KDAPP = 0x01;
      const byte COMMAND_ID_RESTART_FULL = 0x02;

      byte commnadId = 0;

      switch (react.Action)
      {
        case "RESTART_KDAPP":
          command = new RestartKdAppPacket(1);
          commnadId = COMMAND_ID_RESTART_KDAPP;
          break;
        case "RESTART_FULL":
          command = new RestartFullPacket(1);
          commnadId = COMMAND_ID_RESTART_FULL;
          break;
        default:
          Program.Log.WarnFormat("Unknown command. Action: {0}", react.Action);
          return false;
      }

      var response = executeCommand(command, 3, _dataHolder.IsAllLogLevel);

      if (response == null)
      {
        Program.Log.Error("Failed to handle restart command. No response");
        return false;
      }

      if (response.Command.Length == 0 || response.Command[0] != commnadId)
      {
        Program.Log.ErrorFormat("Failed to handle restart react. Bad response was received.");
        return false;
      }

      // After a confirmed restart all connections are closed with a link-lost event, and the
      // calling thread then blocks for 10 seconds.
      safeCloseAllConnectionsAndGenerateLinkLost(true, Resources.OnDemand);

      System.Threading.Thread.Sleep(10000);

      return true;
    }

    #endregion Handle Controller react -- end
  }
}
