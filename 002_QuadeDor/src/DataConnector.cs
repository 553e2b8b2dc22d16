/*
 * Pulls a full snapshot of the access-control configuration from a server over one TCP socket and
 * turns it into a Storage object. Each request is a small byte frame: START_FLAG, a command byte,
 * arguments delimited by flag bytes, then STOP_FLAG. tryTransact reads each reply as a six-byte
 * header plus payload and acknowledges it with "OK" when asked. Work sends all requests strictly
 * one after another on the same socket and collects raw payload chunks first; only then does it
 * split them into string columns with linesToRows, rowToDBColumns and rowToDBColumnsExTable.
 * Objects are built in dependency order, so everything a record links to exists before that record
 * is parsed, and the optional work-time data is linked last.
 */
using DRAREREX.Misc;
using Newtonsoft.Json;
using QuadeDor.StorageObjects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace QuadeDor
{
	/// <summary>
	///     DataConnector получение списка объектов системы по протоколу
	/// </summary>
	internal class DataConnector
	{
		#region Защищенные константы и классы

		/// <summary>
		///     Системные байты
		/// </summary>
		private const byte START_FLAG = 0x01;

		/// <summary>
		/// ARGUMENT_FLAG ends each request argument (object type, table name), terminates the type
		/// name in a COMPLETION reply and ends the number in a WT_FEATURE reply.
		/// </summary>
		private const byte ARGUMENT_FLAG = 0x02;
		/// <summary>
		/// SEPARATOR_FLAG ends each column name in a request, each field value inside a reply row
		/// and each name in a DEV_TYPES reply.
		/// </summary>
		private const byte SEPARATOR_FLAG = 0x03;

		/// <summary>
		/// ROW_FLAG ends one sub-row inside an extra-table row; rowToDBColumnsExTable emits a field
		/// list each time it sees it.
		/// </summary>
		private const byte ROW_FLAG = 0x04;

		/// <summary>
		/// LINE_FLAG ends a row inside a reply payload; linesToRows cuts payload chunks on it.
		/// </summary>
		private const byte LINE_FLAG = 0x05;

		/// <summary>
		/// STOP_FLAG closes every request frame.
		/// </summary>
		private const byte STOP_FLAG = 0x09;

		/// <summary>
		/// Acknowledgement sent by tryTransact when a reply header has its top length bit set; each
		/// char is narrowed to one byte.
		/// </summary>
		private static readonly byte[] answerOk = "OK".Select(c => (byte) c).ToArray();

		/// <summary>
		/// Reply header length of 6 bytes: START_FLAG, a 4-byte length word and a command byte.
		/// </summary>
		private static readonly int START_PACKET_SIZE = sizeof(byte) + sizeof(uint) + sizeof(byte);

		/// <summary>
		/// Builds an object-type description from an OBJ_INFO reply. Each column goes either to the
		/// list for names the caller expects or to the list for all other columns, and an icon is
		/// attached. Malformed column entries are skipped, not thrown, so a finished call always
		/// returns a non-null Info.
		/// </summary>
		private static StorageParamsObject.Info extractObjType(Msg dataMsg, params string[] expectedColumns)
		{
			// Column entries are read as column0 … column{count-1}; a count of zero gives two
			// empty column lists.
			int count = dataMsg.GetParamAsInt32("count");
			// The name group is greedy, so for "a,b,5,10" the regex backtracks to name "a,b", type
			// 5 and limit 10; only the last two comma-separated parts must be digits.
			Regex columnRegex = new Regex(@"^(?<name>.+),(?<type>\d+),(?<limit>\d+)$");
			List<StorageParamsObject.Info.DBColumn> optionalCols = new List<StorageParamsObject.Info.DBColumn>(), managedCols = new List<StorageParamsObject.Info.DBColumn>();
			for (int i = 0; i < count; i++)
			{
				string colAsString = dataMsg.GetParam($"column{i}");
				// Entries that do not match the pattern are skipped without any trace.
				Match m = columnRegex.Match(colAsString);
				if (m.Success)
				{
					string name = m.Groups["name"].Value;
					int aType;
					// The type group is all digits, so TryParse fails only when the number
					// overflows an int, and such entries are skipped too.
					if (int.TryParse(m.Groups["type"].Value, out aType))
					{
						// Numeric codes that are not members of OleDbType are logged and the
						// column is dropped.
						if (!Enum.IsDefined(typeof(OleDbType), aType))
						{
							Trace.WriteLine($"am db: unknown ole column type {aType}!");
						}
						else
						{
							OleDbType type = (OleDbType) aType;
							// The limit is parsed into the same variable; if that fails the entry
							// is logged and dropped.
							if (!int.TryParse(m.Groups["limit"].Value, out aType))
							{
								Trace.WriteLine($"am db: empty ole length limit {aType}!");
							}
							else
							{
								int limit = aType;
								// Only VarWChar columns get a maximum length, while the raw limit
								// is stored for every column.
								int? maxLength = null;
								FieldDBTypes dbType;
								// After this mapping the column goes to optionalCols if its name
								// is one of expectedColumns, otherwise to managedCols.
								switch (type)
								{
									case OleDbType.VarWChar:
										maxLength = limit;
										dbType = FieldDBTypes.String;
										break;
									case OleDbType.DBTimeStamp:
										dbType = FieldDBTypes.DateTime;
										break;
									case OleDbType.SmallInt:
									case OleDbType.Integer:
										dbType = FieldDBTypes.Integer;
										break;
									case OleDbType.Boolean:
										dbType = FieldDBTypes.Boolean;
										break;
									// Any other OleDb type is handled as a string.
									default:
										dbType = FieldDBTypes.String;
										break;
								}
								(expectedColumns.Contains(name) ? optionalCols : managedCols).Add(new StorageParamsObject.Info.DBColumn(name, type, dbType, limit, maxLength));
							}
						}
					}
				}
			}
			// Types whose SourceType starts with "AX_" always get the bundled ax_reader image,
			// even if the reply carries an icon. Otherwise a non-empty base64 "icon" param is
			// decoded; failing both, icon stays null.
			Image icon = null;
			if (dataMsg.SourceType.StartsWith("AX_"))
			{
				icon = QuadeDor.account_manager_run.Properties.Resources.ax_reader;
			}
			else if (dataMsg.ContainsParam("icon"))
			{
				string b64Icon = dataMsg.GetParam("icon");
				if (!string.IsNullOrEmpty(b64Icon))
				{
					// Convert.FromBase64String throws FormatException on malformed text, and that
					// exception leaves Work uncaught.
					byte[] iconData = Convert.FromBase64String(b64Icon);

					// create bmp header because current rm application take .bmp file as stream
					// https://en.wikipedia.org/wiki/BMP_file_format#Example_of_a_2%C3%972-pixel,_24-bit_bitmap_(with_padding)
					var bmp = new List<byte>
					{
						// "BM" header
						0x42,
						0x4D,
						// file size including header
						// it is not necessary (just repeat size of icon)
					};
					// The header built here is 14 bytes (2 + 4 + 4 + 4), so the size field is
					// payload length plus 14; a 100-byte icon gives 114.
					bmp.AddRange(BitConverter.GetBytes((uint)(iconData.Length + 14)));
					// reserved 4 bytes
					bmp.AddRange(Enumerable.Repeat((byte)0, 4));
					// pixel offset (always 14 + dib header size)
					// it is not necessary (leave it equal 0)
					bmp.AddRange(Enumerable.Repeat((byte)0, 4));
					// stream contains only pixel array
					bmp.AddRange(iconData);

					using (MemoryStream ms = new MemoryStream(bmp.ToArray()))
					{
						// Copying into a new Bitmap keeps the image usable after the MemoryStream
						// is disposed at the end of the using block.
						Bitmap iconImg = new Bitmap(Image.FromStream(ms));
						// Pixels with RGB (0,128,128) become transparent.
						iconImg.MakeTransparent(Color.FromArgb(0, 128, 128));
						icon = iconImg;
					}
				}
			}
			// The display name comes from the reply's "name" param; expectedColumns is passed on
			// unchanged next to the two sorted lists.
			return new StorageParamsObject.Info(dataMsg.SourceType, dataMsg.GetParam("name"), icon, expectedColumns, optionalCols, managedCols);
		}

		#endregion Защищенные константы и классы

		/// <summary>
		/// Reads one reply frame: first the 6-byte header, then exactly the declared number of
		/// payload bytes. Returns true with data and answerCommand set; false means the time limit
		/// ran out. Example: header START_FLAG, length word 0x80000010, command FIELDS makes it
		/// read 16 payload bytes and then send "OK".
		/// </summary>
		private static bool tryTransact(Socket socket, out byte[] data, out Commands answerCommand)
		{
			// The header buffer is filled by partial Receive calls, with dataReaded counting the
			// header bytes already in place.
			byte[] buffer = new byte[START_PACKET_SIZE];
			answerCommand = Commands.INVALID;
			data = null;
			Stopwatch sw = new Stopwatch();
			sw.Start();
			// needAnswer and loadingSize stay null until a whole header has arrived, which is also
			// how the loop tells which phase it is in.
			bool? needAnswer = null;
			int dataReaded = 0;
			int? loadingSize = null;
			// The 10-second limit counts from the start and is restarted only when payload bytes
			// arrive, so a slow but steady payload does not time out; header reads never restart
			// it.
			while (sw.ElapsedMilliseconds < 10000)
			{
				if (loadingSize == null)
				{
					// Receive on the blocking socket waits for data; a header split across several
					// reads accumulates here across iterations.
					dataReaded += socket.Receive(buffer, dataReaded, START_PACKET_SIZE - dataReaded, SocketFlags.None);
					// The payload phase starts only once all six header bytes are present and the
					// first one is START_FLAG.
					if (dataReaded != START_PACKET_SIZE || buffer[0] != START_FLAG)
					{
						continue;
					}
					else
					{
						// BitConverter reads bytes 1–4 as the length word in the machine's byte
						// order.
						uint sizeData = BitConverter.ToUInt32(buffer, 1);
						// Bit 31 asks for an acknowledgement and bits 0–30 give the payload
						// length: 0x80000010 gives needAnswer true and 16 bytes.
						needAnswer = (sizeData & (1 << 31)) != 0;
						loadingSize = (int)(sizeData & ~(1 << 31));
						answerCommand = (Commands)buffer[5];
						// dataReaded is reset so that from here on it counts payload bytes.
						dataReaded = 0;
						// With a payload length of zero the empty array is returned, because the
						// completion check below succeeds at once.
						data = new byte[loadingSize.Value];
					}
				}
				if (loadingSize.Value > 0)
				{
					int delta = loadingSize.Value - dataReaded;
					// Each Receive asks only for the bytes still missing, so bytes of the
					// following frame are never consumed here.
					int readed = socket.Receive(data, dataReaded, delta, SocketFlags.None);
					// A zero-byte read loops again without resetting the timer.
					if (readed == 0)
					{
						continue;
					}
					else
					{
						sw.Restart();
						dataReaded += readed;
					}
				}
				// The acknowledgement is sent only after the whole payload has been read.
				if (dataReaded >= loadingSize.Value)
				{
					if (needAnswer.Value)
					{
						socket.Send(answerOk);
					}
					return true;
				}
			}
			// On timeout, data may be null or partly filled and answerCommand may already hold the
			// header's command; callers treat false only as failure.
			return false;
		}

		/// <summary>
		/// Wraps tryTransact for text replies, decoding the payload with Encoding.Default; null
		/// means the read timed out.
		/// </summary>
		private AnswerString transactString(Socket socket)
		{
			Commands c;
			byte[] data;
			if (tryTransact(socket, out data, out c))
			{
				return new AnswerString(c, Encoding.Default.GetString(data));
			}
			return null;
		}

		/// <summary>
		/// Wraps tryTransact for replies that are later cut on flag bytes; the payload becomes a
		/// mutable List&lt;byte&gt; so callers can search and trim it.
		/// </summary>
		private AnswerList transactList(Socket socket)
		{
			Commands c;
			byte[] data;
			if (tryTransact(socket, out data, out c))
			{
				return new AnswerList(c, data.ToList());
			}
			return null;
		}

		/// <summary>
		/// Sends FIELDS with objType and parses the reply text as a Msg into custom field
		/// descriptors. Returns null on timeout or when the reply carries another command.
		/// </summary>
		internal List<CustomFieldDescriptor> getCustomFields(Socket socket, string objType)
		{
			// The frame for "LEVEL" is START_FLAG, FIELDS, the bytes of "LEVEL", ARGUMENT_FLAG,
			// STOP_FLAG.
			List<byte> request = new List<byte> { START_FLAG, (byte)Commands.FIELDS };
			request.AddRange(Encoding.Default.GetBytes(objType));
			request.Add(ARGUMENT_FLAG);
			request.Add(STOP_FLAG);

			socket.Send(request.ToArray());
			AnswerString ans = transactString(socket);
			if (ans != null && ans.AnswerCommand == Commands.FIELDS)
			{
				return CoreUtils.GetCustomFieldDescriptors(new Msg(ans.Data)).ToList();
			}
			return null;
		}

		/// <summary>
		///     получаем структуру объекта
		/// </summary>
		internal bool tryGetObjInfo(Socket socket, string objType, out StorageParamsObject.Info info, params string[] commonColumns)
		{
			// Same frame layout as the FIELDS request but with OBJ_INFO; the reply text is a Msg
			// whose params extractObjType reads. commonColumns names the columns the caller
			// requests itself.
			List<byte> request = new List<byte> { START_FLAG, (byte)Commands.OBJ_INFO };
			request.AddRange(Encoding.Default.GetBytes(objType));
			request.Add(ARGUMENT_FLAG);
			request.Add(STOP_FLAG);

			socket.Send(request.ToArray());
			AnswerString ans = transactString(socket);
			if (ans == null || ans.AnswerCommand != Commands.OBJ_INFO)
			{
				info = null;
				return false;
			}

			Msg infoMsg = new Msg(ans.Data);
			info = extractObjType(infoMsg, commonColumns);
			// extractObjType never returns null once it finishes, so true here follows from a
			// reply with the matching command.
			return info != null;
		}

		/// <summary>
		///     получаем список контролеров
		/// </summary>
		internal bool tryGetDevTypes(Socket socket, string devType, out List<string> result)
		{
			// The reply lists type names, each closed by SEPARATOR_FLAG. result is created before
			// the reply is checked, so on failure it is an empty list rather than null.
			List<byte> request = new List<byte> { START_FLAG, (byte)Commands.DEV_TYPES };
			request.AddRange(Encoding.Default.GetBytes(devType));
			request.Add(ARGUMENT_FLAG);
			request.Add(STOP_FLAG);

			socket.Send(request.ToArray());
			result = new List<string>();
			AnswerList ans = transactList(socket);
			if (ans == null || ans.AnswerCommand != Commands.DEV_TYPES)
			{
				return false;
			}
			while (true)
			{
				// The payload is consumed front to back: "A", SEP, "B", SEP yields "A" and "B",
				// and trailing bytes without a separator are dropped.
				int sepIdx = ans.Data.IndexOf(SEPARATOR_FLAG);
				if (sepIdx == -1)
				{
					break;
				}
				result.Add(Encoding.Default.GetString(ans.Data.Take(sepIdx).ToArray()));
				// Removing the name and its separator lets the next IndexOf start at the front
				// again.
				ans.Data.RemoveRange(0, sepIdx + 1);
			}
			return true;
		}

		/// <summary>
		///     получаем количество таблиц учета рабочего времени
		/// </summary>
		internal bool tryGetWTTablesCount(Socket socket, out int wtTablesCount)
		{
			// This request carries no argument, only START_FLAG, WT_FEATURE and STOP_FLAG.
			wtTablesCount = 0;
			List<byte> request = new List<byte> { START_FLAG, (byte)Commands.WT_FEATURE, STOP_FLAG };

			socket.Send(request.ToArray());
			AnswerList ans = transactList(socket);
			if (ans == null || ans.AnswerCommand != Commands.WT_FEATURE)
			{
				return false;
			}
			// The count is the text before the first ARGUMENT_FLAG; the result is false if the
			// flag is missing or that text is not an integer.
			int sepIdx = ans.Data.IndexOf(ARGUMENT_FLAG);
			return sepIdx != -1 && int.TryParse(Encoding.Default.GetString(ans.Data.Take(sepIdx).ToArray()), out wtTablesCount);
		}

		/// <summary>
		///     получаем список объектов
		/// </summary>
		internal bool tryGetObjects(Socket socket, string objType, out string typeName, out List<List<byte>> result, params string[] columns)
		{
			// Sends OBJ_DATA with the object type and wanted column names, then collects reply
			// frames until COMPLETION. Each other payload is stored as one raw chunk, and the
			// command byte of those frames is not checked.
			typeName = null;
			// For ZONE with columns id and name the frame is START_FLAG, OBJ_DATA, "ZONE",
			// ARGUMENT_FLAG, "id", SEP, "name", SEP, STOP_FLAG. Every column name, the last
			// included, is followed by a separator; with no columns ARGUMENT_FLAG is followed
			// directly by STOP_FLAG.
			List<byte> request = new List<byte> { START_FLAG, (byte)Commands.OBJ_DATA };
			request.AddRange(Encoding.Default.GetBytes(objType));
			request.Add(ARGUMENT_FLAG);
			foreach (string c in columns)
			{
				request.AddRange(Encoding.Default.GetBytes(c));
				request.Add(SEPARATOR_FLAG);
			}
			request.Add(STOP_FLAG);

			socket.Send(request.ToArray());
			result = new List<List<byte>>();
			while (true)
			{
				AnswerList ans = transactList(socket);
				// A timeout on any frame fails the whole call, and chunks collected so far stay in
				// result.
				if (ans == null)
				{
					return false;
				}
				if (ans.AnswerCommand == Commands.COMPLETION)
				{
					// The COMPLETION payload must end with ARGUMENT_FLAG, and the bytes before it
					// become typeName: "X" followed by ARGUMENT_FLAG gives "X".
					if (ans.Data.Last() != ARGUMENT_FLAG)
					{
						return false;
					}
					typeName = Encoding.Default.GetString(ans.Data.ToArray(), 0, ans.Data.Count - 1);
					return true;
				}
				else
				{
					result.Add(ans.Data);
				}
			}
		}

		/// <summary>
		/// The expected common columns are requested first and the custom column names after them,
		/// so row fields arrive in that order.
		/// </summary>
		internal bool tryGetObjects(Socket socket, string objType, out string typeName, out List<List<byte>> result, StorageParamsObject.Info info)
		{
			var ecols = new List<string>(info.ExpectedCommonColumns);
			ecols.AddRange(info.CustomColumns.Select(c => c.Name));
			return tryGetObjects(socket, objType, out typeName, out result, ecols.ToArray());
		}

		/// <summary>
		///     доп. поля
		/// </summary>
		internal bool tryGetObjectsExtraTable(Socket socket, string objType, string tableName, out List<List<byte>> result, params string[] columns)
		{
			// Works like OBJ_DATA but addresses a sub-table: the object type and the table name
			// each end with ARGUMENT_FLAG before the column list. The COMPLETION payload is not
			// inspected.
			List<byte> request = new List<byte> { START_FLAG, (byte)Commands.EXTRA_TABLE };
			request.AddRange(Encoding.Default.GetBytes(objType));
			request.Add(ARGUMENT_FLAG);
			request.AddRange(Encoding.Default.GetBytes(tableName));
			request.Add(ARGUMENT_FLAG);
			foreach (string c in columns)
			{
				request.AddRange(Encoding.Default.GetBytes(c));
				request.Add(SEPARATOR_FLAG);
			}
			request.Add(STOP_FLAG);

			socket.Send(request.ToArray());
			result = new List<List<byte>>();
			while (true)
			{
				AnswerList ans = transactList(socket);
				if (ans == null)
				{
					return false;
				}
				if (ans.AnswerCommand == Commands.COMPLETION)
				{
					return true;
				}
				else
				{
					result.Add(ans.Data);
				}
			}
		}

		/// <summary>
		///     получаем данные.
		/// </summary>
		internal bool tryGetObjectsData(Socket socket, string type, out List<CustomFieldDescriptor> descriptors, out List<List<byte>> result, params string[] fields)
		{
			// Makes two exchanges on the same socket, FIELDS first to learn the custom fields and
			// then OBJ_DATA. The requested columns are the fixed fields followed by each
			// descriptor's DBName, so custom values come after the fixed ones in every row.
			descriptors = getCustomFields(socket, type);
			if (descriptors == null)
			{
				result = null;
				return false;
			}

			List<string> requestColumns = new List<string>(fields);
			requestColumns.AddRange(descriptors.Select(d => d.DBName));

			// The type name from the COMPLETION reply is not used here.
			return tryGetObjects(socket, type, out string totalcount, out result, requestColumns.ToArray());
		}

		/// <summary>
		/// Splits one row into field strings, each value ending at SEPARATOR_FLAG. "a", SEP, "b",
		/// SEP gives ["a","b"]; "a", SEP, "b" gives only ["a"]; two adjacent separators give an
		/// empty string.
		/// </summary>
		private static List<string> rowToDBColumns(byte[] row)
		{
			int startIndex = 0, index = 0;
			var columns = new List<string>();
			while (index < row.Length)
			{
				if (row[index] == SEPARATOR_FLAG)
				{
					columns.Add(Encoding.Default.GetString(row, startIndex, index - startIndex));
					startIndex = index + 1;
				}
				++index;
			}
			return columns;
		}

		/// <summary>
		/// Lazily cuts a payload chunk into rows that end at LINE_FLAG; an empty chunk yields
		/// nothing.
		/// </summary>
		private static IEnumerable<byte[]> linesToRows(List<byte> lines)
		{
			int lastStart = 0;
			while (lastStart < lines.Count)
			{
				// Bytes after the last LINE_FLAG make the enumeration throw. Because this is an
				// iterator, the throw happens while the caller consumes rows, after the earlier
				// rows were already yielded.
				int indexOfRow = lines.IndexOf(LINE_FLAG, lastStart);
				if (indexOfRow == -1)
				{
					throw new Exception("Failed to detect data row!");
				}
				var row = new byte[indexOfRow - lastStart];
				lines.CopyTo(lastStart, row, 0, row.Length);

				yield return row;

				lastStart = indexOfRow + 1;
				if (lastStart >= lines.Count)
				{
					break;
				}
			}
		}
		/// <summary>
		/// Splits an extra-table row into several field lists: fields end at SEPARATOR_FLAG and
		/// each list ends at ROW_FLAG. "x", SEP, "y", SEP, ROW, "z", SEP, ROW yields ["x","y"] and
		/// then ["z"]; fields after the last ROW_FLAG are never yielded.
		/// </summary>
		private static IEnumerable<List<string>> rowToDBColumnsExTable(byte[] row)
		{
			int startIndex = 0, index = 0;
			var columns = new List<string>();
			while (index < row.Length)
			{
				if (row[index] == SEPARATOR_FLAG)
				{
					columns.Add(Encoding.Default.GetString(row, startIndex, index - startIndex));
					startIndex = index + 1;
				}
				else if (row[index] == ROW_FLAG)
				{
					// A fresh list after each yield keeps lists already handed out from changing.
					startIndex = index + 1;
					yield return columns;
					columns = new List<string>();
				}
				++index;
			}
		}

		/// <summary>
		///     основной метод получения инфо о структуре.<br />
		///     слоты, свойства, группы, тд..
		/// </summary>
		internal async Task<Storage> Work(TcpConnectionInformation connectionInfo, bool wtPossible)
		{

			/* optional columns of reader info to data rows */
			Dictionary<StorageParamsObject.Info, List<List<byte>>> readerInfoToData = new Dictionary<StorageParamsObject.Info, List<List<byte>>>();
			/* coretype to the value of ammount param and data rows list */
			Dictionary<string, Tuple<string, List<List<byte>>>> pgmTypeToData = new Dictionary<string, Tuple<string, List<List<byte>>>>();
			// ciiTypeToData maps each CII type to its description and raw row chunks, as
			// readerInfoToData and pgmTypeToData do for readers and PGMs.
			Dictionary<string, Tuple<StorageParamsObject.Info, List<List<byte>>>> ciiTypeToData = new Dictionary<string, Tuple<StorageParamsObject.Info, List<List<byte>>>>();
			/* WT components */
			bool wtFeature = false;
			// The WT chunk lists stay null unless the WT feature is detected, and they are read
			// only on that path.
			List<List<byte>> periodsData = null, periodsIntervalsData = null, schemesData = null, schemesPeriodsData = null, schedulesData = null, scheduleRegionsData = null, documentsData = null, workHolidaysData = null, pdocsDocumentsData = null, pdocsSchedulesData = null, depSchedulesData = null;
			/* time watch */
			Stopwatch stopwatch = new Stopwatch();

			// Without connection info both ends are loopback. Otherwise the client binds to the
			// local address of the given connection and connects to its remote address.
			IPAddress localIp = connectionInfo == null ? IPAddress.Loopback : connectionInfo.LocalEndPoint.Address;
			IPAddress remoteIp = connectionInfo == null ? IPAddress.Loopback : connectionInfo.RemoteEndPoint.Address;
			Trace.WriteLine($"am dc: connect... {localIp} -> {remoteIp}");
			// Port 0 lets the OS pick the local port; the client and its socket are disposed when
			// the block is left, including by an exception.
			using (TcpClient client = new TcpClient(new IPEndPoint(localIp, 0)))
			{
				await client.ConnectAsync(remoteIp, 32291);
				Socket socket = client.Client;
				// The 2 MiB receive buffer and blocking mode suit tryTransact's blocking Receive
				// calls, and NoDelay sends the small request frames at once.
				socket.ReceiveBufferSize = 1024 * 1024 * 2;
				socket.Blocking = true;
				socket.NoDelay = true;
				Trace.WriteLine($"am dc: connected {localIp} -> {remoteIp}");

				// Each request is sent and its reply fully read before the next one, because
				// replies are matched to requests only by their order on this socket. Any failed
				// step aborts with an exception naming it.
				stopwatch.Start();

				/* data acquaring */
				string typename;
				/* main tables (core) based on Main */
				if (!tryGetObjects(socket, "MAIN", out typename, out List<List<byte>> mainRows, "am_folders_data"))
				{
					throw new Exception("am dc: get Main failed");
				}
				if (!tryGetObjectsExtraTable(socket, "MAIN", "HOLIDAYS", out List<List<byte>> mainHolidaysRows, "date"))
				{
					throw new Exception("am dc: get Main holidays failed");
				}
				if (!tryGetObjects(socket, "ZONE", out typename, out List<List<byte>> areaRows, "id", "name", "guid", "flags"))
				{
					throw new Exception("am dc: get Areas failed");
				}
				if (!tryGetObjects(socket, "REGION", out typename, out List<List<byte>> regionRows, "parent_id", "id", "name", "comment", "guid", "flags"))
				{
					throw new Exception("am dc: get Regions failed");
				}
				if (!tryGetObjectsExtraTable(socket, "REGION", "PERSON", out List<List<byte>> regionResponsiblesRows, "main_id", "person_id", "guid"))
				{
					throw new Exception("am dc: get Region responsibles failed");
				}

				// typesToInfo collects the descriptions of reader types, PERSON and CII types and
				// is handed to Storage.
				var typesToInfo = new Dictionary<string, StorageParamsObject.Info>();
				/* readers */
				if (!tryGetDevTypes(socket, "ACR", out List<string> readerTypes))
				{
					throw new Exception("am dc: get ACR list failed");
				}
				// The description of each reader type is fetched first, because its custom column
				// names decide which columns the data request asks for.
				foreach (string readerType in readerTypes)
				{
					if (!tryGetObjInfo(socket, readerType, out StorageParamsObject.Info readerInfo,
						"id", "guid", "name", "flags",
						"region_id", "region_in", "region_out"))
					{
						throw new Exception($"am dc: get Reader info of '{readerType}' failed");
					}
					typesToInfo[readerType] = readerInfo;
					if (!tryGetObjects(socket, readerType, out typename, out List<List<byte>> readerRows, readerInfo))
					{
						throw new Exception($"am dc: get ACR of '{readerType}' failed");
					}
					readerInfoToData[readerInfo] = readerRows;
				}

				/* pgms */
				if (!tryGetDevTypes(socket, "PGM", out List<string> pgmTypes))
				{
					throw new Exception("am dc: get PGM list failed");
				}
				// PGM rows are stored together with the type name from their COMPLETION reply.
				foreach (string pgmType in pgmTypes)
				{
					if (!tryGetObjects(socket, pgmType, out typename, out List<List<byte>> pgmRows, "id", "guid", "name", "flags"))
					{
						throw new Exception($"am dc: get PGM of '{pgmType}' failed");
					}
					pgmTypeToData[pgmType] = Tuple.Create(typename, pgmRows);
				}

				/* timezones */
				if (!tryGetObjects(socket, "TIME_ZONE", out typename, out List<List<byte>> tzRows, "id", "parent_id", "guid", "flags", "name", "am_folder_guid"))
				{
					throw new Exception("am dc: get timezones failed");
				}
				if (!tryGetObjectsExtraTable(socket, "TIME_ZONE", "INTERVAL", out List<List<byte>> intervalRows, "days", "time1", "time2", "main_id"))
				{
					throw new Exception("am dc: get timezone intervals failed");
				}

				/* acc levels */
				if (!tryGetObjectsData(socket, "LEVEL", out List<CustomFieldDescriptor> alcfDescriptors, out List<List<byte>> alRows, "id", "parent_id", "guid", "flags", "name", "am_folder_guid"))
				{
					throw new Exception("am dc: get access level failed");
				}
				if (!tryGetObjectsExtraTable(socket, "LEVEL", "READER", out List<List<byte>> levelReadersRows, "arm", "disarm", "main_id", "not_download_cards", "reader_id", "reader_type", "time_zone"))
				{
					throw new Exception("am dc: get access level readers failed");
				}

				/* departments */
				if (!tryGetObjects(socket, "DEPARTMENT", out typename, out List<List<byte>> depRows, "external_id", "flags", "id", "level_id", "name", "owner_id", "type", "guid"))
				{
					throw new Exception("am dc: get departments failed");
				}
				/* persons */
				if (!tryGetObjectsData(socket, "PERSON", out List<CustomFieldDescriptor> pcfDescriptors, out List<List<byte>> personRows, "auto_brand", "auto_number", "begin", "card", "card_date", "card_loss", "comment", "department", "drivers_licence", "email", "expired", "external_id", "facility_code", "finished_at", "flags", "id", "is_apb", "is_locked", "level_id", "name", "owner_person_id", "parent_id", "passport", "patronymic", "person", "phone", "pin", "post", "started_at", "surname", "tabnum", "teleph_work", "visit_birthplace", "visit_document", "visit_purpose", "visit_reg", "whence", "who_card", "who_level", "guid", "levels_times", "area_id", "when_area_id_changed", "card_type", "where_area_id_ap_type", "where_area_id_ap_id", "levels_comments"))
				{
					throw new Exception("am dc: get persons failed");
				}
				// PERSON is described with no expected columns, so extractObjType puts all of its
				// columns in the second list.
				if (!tryGetObjInfo(socket, "PERSON", out StorageParamsObject.Info personInfo))
				{
					throw new Exception("am dc: get person info failed");
				}
				typesToInfo["PERSON"] = personInfo;

				/* cii */
				if (!tryGetDevTypes(socket, "CII", out List<string> ciiTypes))
				{
					throw new Exception("am dc: get CII list failed");
				}
				foreach (string ciiType in ciiTypes)
				{
					if (!tryGetObjInfo(socket, ciiType, out StorageParamsObject.Info ciiInfo,
						"id", "guid", "name", "flags", "parent_id"))
					{
						throw new Exception($"am dc: get CII info of '{ciiType}' failed");
					}
					if (!tryGetObjects(socket, ciiType, out string ciiTypeName, out List<List<byte>> ciiRows, ciiInfo))
					{
						throw new Exception($"am dc: get CII of {ciiType} failed");
					}
					typesToInfo[ciiType] = ciiInfo;
					ciiTypeToData[ciiType] = Tuple.Create(ciiInfo, ciiRows);
				}

				/* wt tables */
				if (wtPossible)
				{
					// WT data is requested only when the caller allows it and the server reports
					// exactly 10 tables; any other count skips the WT downloads without error.
					if (!tryGetWTTablesCount(socket, out int wttablesCount))
					{
						throw new Exception("am dc: get wt tables count failed");
					}
					if (wttablesCount == 10)
					{
						wtFeature = true;

						/* wt periods */
						if (!tryGetObjects(socket, "WORK_PERIOD", out typename, out periodsData, "id", "parent_id", "name", "guid", "flags", "desc_period", "sliding", "sliding_value"))
						{
							throw new Exception("am dc: get wt period failed");
						}
						if (!tryGetObjectsExtraTable(socket, "WORK_PERIOD", "INTERVAL", out periodsIntervalsData, "begin_time", "end_time", "guid", "is_last", "is_lunch", "main_id", "next_day", "wpi_id"))
						{
							throw new Exception("am dc: get wt period intervals failed");
						}
						/* wt schemes */
						if (!tryGetObjects(socket, "WORK_SCHEME", out typename, out schemesData, "id", "parent_id", "name", "guid", "begin_scheme", "desc_scheme", "flags", "length_scheme", "type_scheme"))
						{
							throw new Exception("am dc: get wt schemes failed");
						}
						if (!tryGetObjectsExtraTable(socket, "WORK_SCHEME", "PERIOD", out schemesPeriodsData, "main_id", "period_id", "name_scheme_period", "day_number"))
						{
							throw new Exception("am dc: get wt scheme periods failed");
						}

						/* wt schedules */
						if (!tryGetObjects(socket, "WORK_SCHEDULE", out typename, out schedulesData, "id", "parent_id", "name", "day_border", "flags", "guid", "max_absence", "scheme_id", "with_holiday"))
						{
							throw new Exception("am dc: get wt schedules failed");
						}
						if (!tryGetObjectsExtraTable(socket, "WORK_SCHEDULE", "REGION", out scheduleRegionsData, "main_id", "region_id"))
						{
							throw new Exception("am dc: get wt schedule regions failed");
						}
						/* documents */
						if (!tryGetObjects(socket, "DOCUMENT", out typename, out documentsData, "id", "parent_id", "name", "flags", "guid", "code_doc", "name_desc", "name_short", "type_doc_id", "type_doc_value"))
						{
							throw new Exception("am dc: get wt documents failed");
						}
						/* holidays */
						if (!tryGetObjects(socket, "WORK_HOLIDAY", out typename, out workHolidaysData, "id", "name", "guid", "flags", "ddate", "duration", "holiday_type"))
						{
							throw new Exception("am dc: get wt holidays failed");
						}

						//acquire person/department docs/schedules
						if (!tryGetObjectsExtraTable(socket, "PERSON_DOCS", "DOCUMENT", out pdocsDocumentsData, "main_id", "date_begin", "date_create", "date_end", "doc_id", "doc_num", "duration", "guid", "note", "pdp_id"))
						{
							throw new Exception("am dc: get perons wt documents failed");
						}
						if (!tryGetObjectsExtraTable(socket, "PERSON_DOCS", "SCHEDULE", out pdocsSchedulesData, "main_id", "end", "schedule_id", "start"))
						{
							throw new Exception("am dc: get personwt schedules failed");
						}
						if (!tryGetObjectsExtraTable(socket, "DEPARTMENT_WT", "SCHEDULE", out depSchedulesData, "main_id", "end", "schedule_id", "start"))
						{
							throw new Exception("am dc: get depwt shcedules failed");
						}
					}
				}

				/* objects composition */
				stopwatch.Stop();
				Trace.WriteLine($"am dc: overall download: {stopwatch.ElapsedMilliseconds}. WTF: {wtFeature}");
				// Parsing starts only after all socket traffic is done and is timed separately.
				stopwatch.Restart();
				// MAIN's column names come from the first row of the first chunk, so an empty MAIN
				// reply makes First throw.
				List<string> coreColumns = rowToDBColumns(linesToRows(mainRows.First()).First());
				// Each holiday sub-row contributes only its first field, the single requested date
				// column.
				CoreMain main = CoreMain.Parse(mainHolidaysRows.SelectMany(l => linesToRows(l)).SelectMany(d => rowToDBColumnsExTable(d).Select(r => r.First())).ToList(), coreColumns);
				List<CoreArea> areas = getAreas(areaRows);
				List<CoreRegion> regions = getRegions(regionRows, areas);
				// These lists are built with PLINQ without AsOrdered, so their order may differ
				// from the server's order.
				List<Reader> readers = readerInfoToData.AsParallel().SelectMany(p => getReaders(p.Key, p.Value, regions)).ToList();
				List<PinGenerator> pinGenerators = pgmTypeToData.AsParallel().SelectMany(p => getPINGenerators(p.Key, p.Value.Item2)).ToList();
				List<Timezone> timezones = getTimezones(tzRows, intervalRows);
				// Each step uses lists built before it: regions use areas, readers use regions,
				// access levels use readers and timezones, and departments use access levels.
				// Persons use all of these, and custom identifiers and region responsibles use
				// persons.
				List<AccessLevel> accLevels = getAccessLevels(alRows, levelReadersRows, readers, timezones);
				List<Department> departments = getDepartments(depRows, accLevels);
				List<Person> persons = getPersons(personRows, departments, accLevels, regions, readers, pcfDescriptors);
				List<CustomIdentifier> customIds = ciiTypeToData.SelectMany(p => getCustomIdentifiers(p.Value.Item2, p.Value.Item1, persons)).ToList();
				updateRegionResponsibles(regionResponsiblesRows, regions, persons);
				// Without WT the shorter Storage constructor is used and the WT lists are never
				// read.
				if (!wtFeature)
				{
					stopwatch.Stop();
					Trace.WriteLine($"am dc: overall calculation: {stopwatch.ElapsedMilliseconds}. WTF: {wtFeature}");
					return new Storage(main, readers, pinGenerators, timezones, accLevels, departments, areas, regions, persons, customIds, typesToInfo, pcfDescriptors, alcfDescriptors);
				}
				List<WTPeriod> wtPeriods = getWorkPeriods(periodsData, periodsIntervalsData);
				List<WTScheme> wtSchemes = getWorkSchemes(schemesData, schemesPeriodsData, wtPeriods);
				List<WTSchedule> wtSchedules = getWorkSchedules(schedulesData, scheduleRegionsData, wtSchemes, regions);
				List<WTDocument> wtDocuments = getWorkDocuments(documentsData);
				List<WTHoliday> wtHolidays = getWorkHolidays(workHolidaysData);
				// WT links are attached by adding to the collections of the persons and
				// departments built above.
				assignPersonDocuments(pdocsDocumentsData, persons, wtDocuments);
				assignPersonSchedules(pdocsSchedulesData, persons, wtSchedules);
				assignDepartmentSchedules(depSchedulesData, departments, wtSchedules);
				stopwatch.Stop();
				Trace.WriteLine($"am dc: overall calculation: {stopwatch.ElapsedMilliseconds}. WTF: {wtFeature}");
				return new Storage(main, readers, pinGenerators, timezones, accLevels, departments, areas, regions, persons, wtPeriods, wtSchemes, wtSchedules, wtDocuments, wtHolidays, customIds, typesToInfo, pcfDescriptors, alcfDescriptors);
			}
		}

		/// <summary>
		/// Like each get method below, this turns raw chunks into rows with linesToRows, splits
		/// them with rowToDBColumns and passes the fields to the type's Parse.
		/// </summary>
		private static List<CoreArea> getAreas(List<List<byte>> rows)
		{
			return rows.AsParallel().SelectMany(l => linesToRows(l)).Select(d => { return CoreArea.Parse(rowToDBColumns(d)); }).ToList();
		}

		private static List<CoreRegion> getRegions(List<List<byte>> rows, IEnumerable<CoreArea> areas)
		{
			return rows.AsParallel().SelectMany(l => linesToRows(l)).Select(d => { CoreRegion r = CoreRegion.Parse(rowToDBColumns(d), areas); return r; }).ToList();
		}

		/// <summary>
		/// Returns an unevaluated PLINQ query, which Work materialises inside its own SelectMany.
		/// </summary>
		internal IEnumerable<Reader> getReaders(StorageParamsObject.Info info, List<List<byte>> typeToData, IEnumerable<CoreRegion> regions)
		{
			return typeToData.AsParallel().SelectMany(l => linesToRows(l)).Select(d => Reader.Parse(info, rowToDBColumns(d), regions));
		}

		internal IEnumerable<PinGenerator> getPINGenerators(string coreType, List<List<byte>> typeToData)
		{
			return typeToData.AsParallel().SelectMany(l => linesToRows(l)).Select(d => PinGenerator.Parse(coreType, rowToDBColumns(d)));
		}

		/// <summary>
		/// Shape of a link-row parser: it returns false to drop a row, otherwise the link object
		/// and the id of its owner.
		/// </summary>
		private delegate bool parseLinkDelegate<L, O>(List<string> row, IEnumerable<O> list, out L result, out string ownerId);

		private static List<Timezone> getTimezones(List<List<byte>> tzRows, List<List<byte>> intervalRows)
		{
			// Intervals are parsed first, and the complete list is passed to every Timezone.Parse
			// call.
			List<TimeZoneInterval> intervals = intervalRows.AsParallel().SelectMany(l => linesToRows(l)).SelectMany(d => { return rowToDBColumnsExTable(d).Select(r => TimeZoneInterval.Parse(r)); }).ToList();

			return tzRows.AsParallel().SelectMany(l => linesToRows(l)).Select(d => { return Timezone.Parse(rowToDBColumns(d), intervals); }).ToList();
		}

		private static List<AccessLevel> getAccessLevels(List<List<byte>> alRows, List<List<byte>> readerRows, IEnumerable<Reader> readers, IEnumerable<Timezone> timezones)
		{
			// Reader settings are grouped by the level id that AccessSetting.Parse reports, and
			// null settings are dropped. The foreach consumes the parallel query on one thread, so
			// the dictionary has no concurrent writers.
			var levelToSettings = new Dictionary<string, List<AccessSetting>>();
			foreach (List<string> row in readerRows.AsParallel().SelectMany(l => linesToRows(l)).SelectMany(d => rowToDBColumnsExTable(d)))
			{
				string levelId;
				AccessSetting setting = AccessSetting.Parse(row, readers, timezones, out levelId);
				if (setting != null)
				{
					List<AccessSetting> settings;
					if (!levelToSettings.TryGetValue(levelId, out settings))
					{
						settings = new List<AccessSetting>();
						levelToSettings[levelId] = settings;
					}
					settings.Add(setting);
				}
			}

			// Every level's Parse call receives the whole settings dictionary.
			return alRows.AsParallel().SelectMany(l => linesToRows(l)).Select(d => { return AccessLevel.Parse(rowToDBColumns(d), levelToSettings); }).ToList();
		}

		private static List<Department> getDepartments(List<List<byte>> rows, IEnumerable<AccessLevel> accessLevels)
		{
			// Owners are linked only after all departments exist, so an owner may come later in
			// the list than its child department.
			List<Department> result = rows.AsParallel().SelectMany(l => linesToRows(l)).Select(d => { return Department.Parse(rowToDBColumns(d), accessLevels); }).ToList();

			/* determinig owners */
			foreach (Department dep in result)
			{
				// A department with an empty owner id, or one naming itself, keeps Owner
				// unchanged; an owner id with no match sets Owner to null.
				if (!string.IsNullOrEmpty(dep.OwnerId) && dep.CoreId != dep.OwnerId)
				{
					dep.Owner = result.FirstOrDefault(d => d.CoreId == dep.OwnerId);
				}
			}

			return result;
		}

		private static List<Person> getPersons(List<List<byte>> rows, IEnumerable<Department> departments, IEnumerable<AccessLevel> accessLevels, IEnumerable<CoreRegion> regions, IEnumerable<Reader> readers, IEnumerable<CustomFieldDescriptor> customFieldDescriptors)
		{
			return rows.AsParallel().SelectMany(l => linesToRows(l)).Select(d => { return Person.Parse(rowToDBColumns(d), departments, accessLevels, regions, readers, customFieldDescriptors); }).ToList();
		}

		private static List<CustomIdentifier> getCustomIdentifiers(List<List<byte>> rows, StorageParamsObject.Info info, IEnumerable<Person> owners)
		{
			return rows.AsParallel().SelectMany(l => linesToRows(l)).Select(d => { return CustomIdentifier.Parse(info, owners, rowToDBColumns(d)); }).Where(c => c != null).ToList();
		}

		private static void updateRegionResponsibles(List<List<byte>> responsibleRows, IEnumerable<CoreRegion> regions, IEnumerable<Person> persons)
		{
			// Each sub-row is main_id (the region) followed by person_id, as requested in Work.
			// Pairs where either side is not found are dropped; the rest are grouped by region and
			// appended to its Responsibles on a single thread.
			foreach (var resp in responsibleRows.AsParallel().SelectMany(l => linesToRows(l)).SelectMany(d => rowToDBColumnsExTable(d).Select(row => new
			{
				Region = regions.FirstOrDefault(r => r.CoreId == row[0]),
				Person = persons.FirstOrDefault(p => p.CoreId == row[1])
			})).Where(a => a.Region != null && a.Person != null).ToList().GroupBy(a => a.Region).ToList())
			{
				resp.Key.Responsibles.AddRange(resp.Select(p => p.Person));
			}
		}

		private static List<WTPeriod> getWorkPeriods(List<List<byte>> periodsRows, List<List<byte>> periodsIntervalsRows)
		{
			// Intervals are parsed first and passed whole to every WTPeriod.Parse call, the same
			// pattern as timezones.
			List<WTPeriodInterval> intervals = periodsIntervalsRows.AsParallel().SelectMany(l => linesToRows(l)).SelectMany(d => { return rowToDBColumnsExTable(d).Select(row => WTPeriodInterval.Parse(row)); }).ToList();

			return periodsRows.AsParallel().SelectMany(l => linesToRows(l)).Select(d => { return WTPeriod.Parse(rowToDBColumns(d), intervals); }).ToList();
		}

		private static List<WTScheme> getWorkSchemes(List<List<byte>> schemesRows, List<List<byte>> schemesPeriodsRows, IEnumerable<WTPeriod> periods)
		{
			int temp;
			// The third output of WTSchemeDay.Parse is discarded.
			List<WTSchemeDay> days = schemesPeriodsRows.AsParallel().SelectMany(l => linesToRows(l)).SelectMany(d => { return rowToDBColumnsExTable(d).Select(row => WTSchemeDay.Parse(row, periods, out temp)); }).ToList();

			return schemesRows.AsParallel().SelectMany(l => linesToRows(l)).Select(d => { return WTScheme.Parse(rowToDBColumns(d), days); }).ToList();
		}

		private static List<WTSchedule> getWorkSchedules(List<List<byte>> scheduleRows, List<List<byte>> scheduleRegionsRows, IEnumerable<WTScheme> schemes, IEnumerable<CoreRegion> regions)
		{
			// Maps each schedule id (main_id) to the regions in its REGION sub-rows. Unknown
			// region ids are dropped, so a schedule with no known region gets no dictionary entry.
			var scheduleToRegions = scheduleRegionsRows.AsParallel().SelectMany(l => linesToRows(l)).SelectMany(sr => rowToDBColumnsExTable(sr).Select(x => new
			{
				ScheduleId = x[0],
				Region = regions.FirstOrDefault(r => r.CoreId == x[1])
			})).Where(x => x.Region != null).GroupBy(x => x.ScheduleId).ToDictionary(k => k.Key, v => v.Select(r => r.Region).ToList());

			return scheduleRows.AsParallel().SelectMany(l => linesToRows(l)).Select(d => { return WTSchedule.Parse(rowToDBColumns(d), schemes, scheduleToRegions); }).ToList();
		}

		private static List<WTDocument> getWorkDocuments(List<List<byte>> documentRows)
		{
			return documentRows.AsParallel().SelectMany(l => linesToRows(l)).Select(d =>
			{
				return WTDocument.Parse(rowToDBColumns(d));
			}).ToList();
		}

		private static List<WTHoliday> getWorkHolidays(List<List<byte>> rows)
		{
			return rows.AsParallel().SelectMany(l => linesToRows(l)).Select(d => { return WTHoliday.Parse(rowToDBColumns(d)); }).ToList();
		}

		/// <summary>
		/// Flattens all sub-rows of an extra table and groups the links accepted by parseFunc under
		/// their owner id; rows rejected by parseFunc are skipped.
		/// </summary>
		private Dictionary<string, List<L>> readLinks<L, O>(List<List<byte>> dataRows, IEnumerable<O> sourceList, parseLinkDelegate<L, O> parseFunc)
		{
			List<List<string>> lios = dataRows.AsParallel().SelectMany(l => linesToRows(l)).SelectMany(sr => rowToDBColumnsExTable(sr)).ToList();
			var result = new Dictionary<string, List<L>>();
			foreach (List<string> row in lios)
			{
				L link;
				string pid;
				if (parseFunc(row, sourceList, out link, out pid))
				{
					List<L> links;
					if (!result.TryGetValue(pid, out links))
					{
						links = new List<L>();
						result.Add(pid, links);
					}
					links.Add(link);
				}
			}
			return result;
		}

		/// <summary>
		///     задание графиков работы подразделениям
		/// </summary>
		private void assignDepartmentSchedules(List<List<byte>> depScheduleRows, IEnumerable<Department> departments, IEnumerable<WTSchedule> schedules)
		{
			// Keys are department CoreIds; links whose id matches no department are ignored.
			Dictionary<string, List<WTScheduleLink>> dsl2d = readLinks<WTScheduleLink, WTSchedule>(depScheduleRows, schedules, WTScheduleLink.TryParse);
			foreach (var sch in dsl2d.Where(s => s.Value.Count > 0))
			{
				Department dep = departments.FirstOrDefault(p => p.CoreId == sch.Key);
				dep?.Schedules.AddRange(sch.Value);
			}
		}

		/// <summary>
		///     задание принадлежности реквизитов ИНТЕРВАЛ->РАСПИСАНИЕ->СОТРУДНИК
		/// </summary>
		private void assignPersonSchedules(List<List<byte>> pdocsSchedulesData, IEnumerable<Person> persons, IEnumerable<WTSchedule> schedules)
		{
			// Keys are person CoreIds; links for ids with no matching person are ignored.
			Dictionary<string, List<WTScheduleLink>> psl2p = readLinks<WTScheduleLink, WTSchedule>(pdocsSchedulesData, schedules, WTScheduleLink.TryParse);
			foreach (var sch in psl2p.Where(s => s.Value.Count > 0))
			{
				Person person = persons.FirstOrDefault(p => p.CoreId == sch.Key);
				person?.Schedules.AddRange(sch.Value);
			}
		}

		/// <summary>
		/// Document links are keyed by person CoreId, and links for unknown persons are dropped.
		/// </summary>
		private void assignPersonDocuments(List<List<byte>> pdocsDocumentsData, IEnumerable<Person> persons, IEnumerable<WTDocument> documents)
		{
			Dictionary<string, List<WTDocumentLink>> pdl2p = readLinks<WTDocumentLink, WTDocument>(pdocsDocumentsData, documents, WTDocumentLink.TryParse);
			foreach (var doc in pdl2p.Where(s => s.Value.Count > 0))
			{
				Person person = persons.FirstOrDefault(p => p.CoreId == doc.Key);
				person?.Documents.AddRange(doc.Value);
			}
		}

		#region Защищенные константы и классы

		/// <summary>
		/// Command bytes used in request frames and reply headers. Callers accept a data reply only
		/// if it carries the command they sent, and COMPLETION closes the multi-frame OBJ_DATA and
		/// EXTRA_TABLE answers.
		/// </summary>
		private enum Commands : byte
		{
			FIELDS = 0xC1,          // 193
			OBJ_DATA = 0xC2,        // 194
			EXTRA_TABLE = 0xC3,     // 195
			OBJ_INFO = 0xC4,        // 196
			DEV_TYPES = 0xC5,       // 197
			WT_FEATURE = 0xC6,      // 198

			COMPLETION = 0xC7,		// 199

			/// <summary>
			/// INVALID is only the starting value in tryTransact before a header has been read.
			/// </summary>
			INVALID = 0xff
		}

		/// <summary>
		/// Pairs the command byte of a reply header with its payload; both fields are read-only
		/// after construction.
		/// </summary>
		private abstract class AnswerBase<T> where T : class
		{
			internal readonly Commands AnswerCommand;
			internal readonly T Data;

			protected AnswerBase(Commands answerCommand, T data)
			{
				AnswerCommand = answerCommand;
				Data = data;
			}
		}
		private sealed class AnswerString : AnswerBase<string>
		{
			internal AnswerString(Commands answerCommand, string data) : base(answerCommand, data) { }
		}
		/// <summary>
		/// Callers trim this list in place, for example tryGetDevTypes removes each name from its
		/// front.
		/// </summary>
		private sealed class AnswerList : AnswerBase<List<byte>>
		{
			internal AnswerList(Commands answerCommand, List<byte> data) : base(answerCommand, data) { }
		}

		#endregion Защищенные константы и классы
	}
}
