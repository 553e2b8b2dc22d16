/*
 * Reads a line-based text protocol from a stream, sorts each line by its first character into
 * alive, start, event or unknown messages, and parses them into AceEventAlive, AceEventStart or
 * AceEvent objects. ReadNextAsync must run first to fill Current, and ReadStart, ReadAlive and
 * ReadEvent then parse that stored line. ReadEvent splits "/key=value" tokens into required and
 * optional dictionaries. AceEvent.Create then copies recognised required keys into typed
 * properties through setters built once by reflection from AceEventParamAttribute. A read that
 * times out stays pending, and the next call waits on it again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using RalroFen.run.Properties;
using RalroFen.Utils;
using JaldeRen.Extensions;

namespace RalroFen.ACE
{
    public class AceEvent
    {
        /// <summary>
        /// Builds one setter per attributed property or field, keyed by the attribute's Key.
        /// Non-public members are included. ToDictionary throws if two members share a key, which
        /// would fail type initialisation.
        /// </summary>
        static AceEvent()
        {
            // Strings pass through unchanged. Other types go through their TypeDescriptor
            // converter, so "42" becomes 42 for LogNumber, and text the converter rejects throws
            // when the setter runs.
            Func<Type, string, object> convert = (t, v) => t == typeof(string) ? v : TypeDescriptor.GetConverter(t).ConvertFromString(v);
            _setters = typeof(AceEvent).GetMembers(BindingFlags.Public | BindingFlags.Instance | BindingFlags.SetField | BindingFlags.SetProperty | BindingFlags.NonPublic)
                .Where(m => m.GetCustomAttribute<AceEventParamAttribute>() != null)
                .ToDictionary(m => m.GetCustomAttribute<AceEventParamAttribute>().Key,
                              m =>
                              {
                                  var pi = m as PropertyInfo;
                                  if (pi != null)
                                      return new Action<AceEvent, string>((o, v) => pi.SetValue(o, convert(pi.PropertyType, v)));
                                  var fi = m as FieldInfo;
                                  if (fi != null)
                                      return new Action<AceEvent, string>((o, v) => fi.SetValue(o, convert(fi.FieldType, v)));
                                  throw new Exception($"Unable to get value setter for member {m.Name} of type {m.GetType().Name}");
                              });
        }

        [AceEventParam("lgnr")]
        public UInt32 LogNumber { get; set; }

        [AceEventParam("ltim")]
        public AceDateTime LogTime { get; set; }

        [AceEventParam("ctim")]
        public AceDateTime CreateTime { get; set; }

        [AceEventParam("msid")]
        public String MsgId { get; set; }

        [AceEventParam("sndr")]
        public String Sender { get; set; }

        [AceEventParam("MSGTEXT")]
        public String Text { get; set; }

        [AceEventParam("Devices.id")]
        public String DeviceId { get; set; }

        [AceEventParam("Devices.type")]
        public String DeviceType { get; set; }

        /// <summary>
        /// Holds parameters read before the '1' marker in ReadEvent; OptionalParams holds those
        /// read after it.
        /// </summary>
        public Dictionary<String, String> Params { get; private set; }
        public Dictionary<String, String> OptionalParams { get; private set; }

        public AceEvent()
        {
            Params = new Dictionary<String, String>();
            OptionalParams = new Dictionary<String, String>();
        }

        /// <summary>
        /// Looks in Params first, so a key present in both dictionaries returns the required value.
        /// A key found in neither gives String.Empty, never null.
        /// </summary>
        internal String GetParam(String parmName)
        {
            String val;
            if (Params.TryGetValue(parmName, out val) || OptionalParams.TryGetValue(parmName, out val))
                return val;
            return String.Empty;
        }

        public override string ToString()
        {
            // Returns the raw line passed to Create, or null for an instance built with the public
            // constructor.
            return this._original;
        }

        /// <summary>
        /// Stores the given dictionaries themselves rather than copies. Only keys in parms are
        /// applied to properties, and matching is by exact, case-sensitive key, so optional
        /// parameters never fill LogNumber, Sender and the like.
        /// </summary>
        public static AceEvent Create(String original, Dictionary<string, string> parms, Dictionary<string, string> optionalParms)
        {
            var res = new AceEvent { _original = original, Params = parms, OptionalParams = optionalParms };

            parms.Keys.Where(_setters.ContainsKey).ForEach(k => _setters[k](res, parms[k]));

            return res;
        }

        private static Dictionary<string, Action<AceEvent, string>> _setters;

        private string _original;
    }
}

namespace RalroFen.ACE
{
    public class AceEventAlive
    {
        public AceDateTime Date { get; set; }
    }
}

namespace RalroFen.ACE
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class AceEventParamAttribute : Attribute
    {
        public String Key { get; private set; }
        public AceEventParamAttribute(String key)
        {
            this.Key = key;
        }
    }
}

namespace RalroFen.ACE
{
    public class AceEventReader: IDisposable
    {
		#region Constants and static values
        /// <summary>
        /// FORBIDDEN_CHARS and REPLACE_CHARS are matched by index, so '&gt;' and '&lt;' both become
        /// '-'; the two strings must stay the same length.
        /// </summary>
        private const char ESCAPE_CHAR = '\\';
        private const string FORBIDDEN_CHARS = "><";
        private const string REPLACE_CHARS = "--";

		#endregion

		#region Main class logic
        private readonly StreamReader _reader;
        
        public TimeSpan ReadTimeout { get; set; }

        /// <summary>
        /// The last line returned by ReadNextAsync; the Read* methods parse only this value.
        /// </summary>
        public String Current { get; private set; }

        public AceEventReader(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));
            _reader = new StreamReader(stream, Encoding.Unicode);
            // Canceled by the token registration in ReadNextAsync, so awaiting its Task signals a
            // timeout or caller cancellation without disturbing the pending read.
            _timeout = new TaskCompletionSource<int>();
            ReadTimeout = TimeSpan.FromSeconds(5);
        }

        public async Task<AceMsgType> ReadNextAsync(CancellationToken token)
        {
			// The linked source fires on the caller's token or after ReadTimeout, whichever comes
			// first, and the registration turns that into cancellation of _timeout.
			using (var cts = CancellationTokenSource.CreateLinkedTokenSource(token))
			using (var reg = cts.Token.Register(_timeout.SetCanceled))
			{
				cts.CancelAfter(ReadTimeout);

				// Reuses a read left pending by an earlier timeout. Starting a second
				// ReadLineAsync while one is running would make StreamReader throw, and the line
				// the first read returns would be lost.
				var readTask = _readTask ?? _reader.ReadLineAsync();
			    _readTask = readTask;

				var completedTask = await Task.WhenAny(readTask, _timeout.Task);
				if (completedTask == _timeout.Task)
				{
					// Timed out
					_timeout = new TaskCompletionSource<int>();
					// Caller cancellation surfaces as OperationCanceledException; only an elapsed
					// ReadTimeout becomes TimeoutException.
					token.ThrowIfCancellationRequested();
					throw new TimeoutException();
				}
				_readTask = null;
				Current = await readTask;

				// ReadLineAsync yields null only at end of stream, which here means the remote
				// side closed.
				if (Current == null)
				{
					throw new EndOfStreamException(Resources.ErrorRemoteHostClosedConnection);
				}

				if (String.IsNullOrWhiteSpace(Current))
				{
					return AceMsgType.Unknown;
				}

				// For example, a line starting "/lgnr=" is an Event, and "START=..." is a Start.
				switch(Current[0])
				{
					case 'A':
						return AceMsgType.Alive;
					case '/':
						return AceMsgType.Event;
					case 'S':
						return AceMsgType.Start;
					default:
						return AceMsgType.Unknown;
				}
			}
		}

        internal AceEventStart ReadStart()
        {
            // For START="17" this returns Number 17; a line without that pattern gives null.
            var match = Regex.Match(Current, "START=\"(?<num>[0-9]+)\"");
            if (!match.Success)
                return null;
            return new AceEventStart
	        {
		        Number = match.Get<uint>("num")
	        };
        }

        internal AceEventAlive ReadAlive()
        {
            // Accepts fourteen digits plus one S or W, with or without quotes. Null is returned if
            // the pattern is absent or AceDateTime.TryParse rejects it.
            var match = Regex.Match(Current,"ALIVE=\"?(?<date>[0-9]{14}[SW]{1})\"?");
            var aceDate = default(AceDateTime);
            if (!match.Success || !AceDateTime.TryParse(match.Groups["date"].Value, out aceDate))
                return null;
            return new AceEventAlive { Date = aceDate };
        }

        /// <summary>
        /// Walks Current one character at a time. '/' starts a parameter, '1' sends every later
        /// parameter to optionalParms, and all other characters between parameters are skipped. For
        /// /msid="a b" /sndr=x 1/extra=y, parms gets msid = a b and sndr = x, and optionalParms
        /// gets extra = y.
        /// </summary>
        internal AceEvent ReadEvent()
        {
            var pos = 0;
            var parms = new Dictionary<String, String>();
            var optionalParms = new Dictionary<String, String>();
            var optional = new List<KeyValuePair<String, String>>();

            var currDest = parms;

            while (pos < Current.Length)
            {
                var oldPos = pos;
                var ch = Current[pos++];
                switch (ch)
                {
                    case '/':
                        String parmName, parmVal;
                        Boolean quoted;
                        if (!readParam(ref pos, out parmName, out parmVal, out quoted))
                            throw new FormatException($"Unable to read parameter from {Current.Substring(oldPos, pos - oldPos)}");
						(!currDest.ContainsKey(parmName) ? (ICollection<KeyValuePair<String, String>>)currDest : optional).Add(new KeyValuePair<String, String>(parmName, parmVal));

						break;

                    case '1':
                        currDest = optionalParms;
                        break;
                    case '\0':
                        break;
                    case ' ':
                        break;
                }
            }

            // A line classified as an event but holding no parameters at all is rejected.
            if (parms.Count == 0 && optionalParms.Count == 0)
            {
                throw new FormatException("Not an event message");
            }

            // Trailing NUL padding is removed from the stored original text.
            return AceEvent.Create(Current.TrimEnd('\0'), parms, optionalParms);
        }

        /// <summary>
        /// Starts just after '/', and on success leaves pos just past the value (after the closing
        /// quote if quoted). A key may contain only letters, digits, '.' and '_'; any other
        /// character before '=' gives false. An empty key, as in "/=x", is accepted.
        /// </summary>
        private Boolean readParam(ref int pos, out String key, out String value, out Boolean isQuoted)
        {
            var sb = new StringBuilder();
            key = value = null;
            isQuoted = false;

            while (pos < Current.Length)
            {
                var ch = Current[pos];
                if (Char.IsLetterOrDigit(ch) || ch == '.' || ch == '_')
                {
                    sb.Append(ch);
                    pos++;
                }
                else if (ch == '=')
                {
                    pos++;
                    break;
                }
                else
                    return false;
            }

            key = sb.ToString();
            sb.Clear();

            // Covers a line ending inside the key, which never reached '=', or directly after '='.
            if (pos == Current.Length)
                return false;

            isQuoted = Current[pos] == '"';
            if (isQuoted)
            {
                pos++;
            }

            var prevChar = (char)0;
            while (pos < Current.Length)
            {
                char ch = Current[pos];
                // A quote preceded by a backslash does not end the value, and the backslash stays
                // in the value. A quoted value with no closing quote runs to the end of the line
                // and still succeeds.
                if (ch == '"' && isQuoted && prevChar != ESCAPE_CHAR)
                {
                    pos++;
                    break;
                }
                // Unquoted values end at the first space and may be empty, as in "/k= ".
                if (ch == ' ' && !isQuoted)
                    break;

                var i = AceEventReader.FORBIDDEN_CHARS.IndexOf(ch);
                if (i != -1)
                {
                    sb.Append(REPLACE_CHARS[i]);
                }
                else
                {
                    sb.Append(ch);
                }                
                prevChar = ch;
                pos++;
            }

            value = sb.ToString();
            return true;
        }
        #endregion

		#region Dispose logic
        /// <summary>
        /// Guarded by _isDisposed so repeated calls do nothing. Disposing the StreamReader also
        /// closes the stream passed to the constructor.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2213")]
        protected virtual void dispose(Boolean disposing)
        {
            if (_isDisposed)
                return;

            _isDisposed = true;

            if (disposing && _reader != null)
            {
                _reader.Dispose();
            }
        }

        private bool _isDisposed;
        public void Dispose()
        {
            dispose(true);
            GC.SuppressFinalize(this);
        }

        private TaskCompletionSource<int> _timeout;
        /// <summary>
        /// Holds a ReadLineAsync still running after a timeout, so the next ReadNextAsync waits on
        /// it instead of starting another.
        /// </summary>
        private Task<string> _readTask;

        #endregion
    }
}

namespace RalroFen.ACE
{
    public class AceEventStart
    {
        public uint Number { get; set; }
    }
}

namespace RalroFen.ACE
{
    public class AceException : Exception
    {
        /// <summary>
        /// The return code given by the code that threw, kept alongside the message.
        /// </summary>
        public API_RETURN_CODES_CS ErrorCode { get; private set; }

        public AceException(String message, API_RETURN_CODES_CS errorCode) : base(message)
        {
            this.ErrorCode = errorCode;
        }
    }
}

namespace RalroFen.ACE
{
    public class AceDbDevice
    {
        public String Id { get; set; }

        public String Description { get; set; }

        public String Device { get; set; }

        public String DisplayText { get; set; }

        public String Locator { get; set; }

        public String ParentDevice { get; set; }

        public String ParentMAC { get; set; }

        public String Status { get; set; }

        public String SystemType { get; set; }

        public String Type { get; set; }

        public DateTime? DateDeleted { get; set; }

        /// <summary>
        /// Returns DisplayText, which is null when unset.
        /// </summary>
        public override string ToString()
        {
            return this.DisplayText;
        }
    }
}
