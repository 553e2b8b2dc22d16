using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using DRAREREX.AppSetting;
using common.readers.amext.models;
using common.readers.amext.properties;
using WebSocket4Net;
using Newtonsoft.Json;
using dralaria.dralaria_extlib.models;

namespace common.readers.amext.readers_server
{
	/// <summary>
	/// Message raised to subscribers; status texts built here leave Type unset.
	/// </summary>
	public struct CrMessage
	{
		[JsonProperty("text")] public string Text { get; set; }
		[JsonProperty("type")] public string Type { get; set; }
	}

	/// <summary>
	/// Outcome of an action: either parameters returned by the server or an error text, which also
	/// holds HTTP status failures.
	/// </summary>
	public struct Result
	{
		[JsonProperty("resultData")] public Param[] ResultData { get; set; }
		[JsonProperty("err")] public string Error { get; set; }
	}

	/// <summary>
	/// Клиент к серверу ICU
	/// </summary>
	partial class Client : IReaderClient, IDisposable
	{
		/// <summary>
		/// Признак освобождения ресурсов
		/// </summary>
		private bool _disposed;

		/// <summary>
		/// Статический HTTP-клиент
		/// </summary>
		private static readonly HttpClient _http = new HttpClient();

		/// <summary>
		/// Класс для хранения контактной информации для доступа к серверу
		/// </summary>
		private class UnifiedCrServerInfo
		{
			/// <summary>
			/// Внешний сервер?
			/// </summary>
			internal bool IsExternal;

			/// <summary>
			/// IP
			/// </summary>
			internal volatile IPAddress Address;

			/// <summary>
			/// Порт
			/// </summary>
			internal volatile int Port;

			/// <summary>
			/// Культура
			/// </summary>
			internal CultureInfo Culture => IntellectSetting.Get().IntellectCultureInfo;

			/// <summary>
			/// Путь сервера ICU
			/// </summary>
			internal Uri BaseUri => new Uri($"http://{Address}:{Port}/{Culture.TwoLetterISOLanguageName}/unifiedcr/");

			/// <summary>
			/// Путь к вебсокету сервера ICU
			/// </summary>
			internal Uri WSUri => new Uri($"ws://{Address}:{Port}/ws");

			/// <summary>
			/// Аргументы запуска сервера ICU
			/// </summary>
			internal string StartArgs => $" --ip={Address} --port={Port} --log_level=ALL --company=NorviVio";
		}

		/// <summary>
		/// Имя клиента
		/// </summary>
		public string Name { get; }
		
		/// <summary>
		/// Событие сообщения от сервера
		/// </summary>
		public event Action<CrMessage> Message;

		/// <summary>
		/// Ссылка на инфо. касающуюся сервера
		/// </summary>
		private UnifiedCrServerInfo _serverInfo = new UnifiedCrServerInfo();

		/// <summary>
		/// Конструктор
		/// </summary>
		internal Client()
		{
			// Both variables must parse for an external server to be used; if only the address
			// parses, it is replaced by loopback and the port stays zero until the local process
			// reports one.
			if
			(
				IPAddress.TryParse(Environment.GetEnvironmentVariable("ACFA_COMMON_READERS_ADDR") ?? string.Empty, out _serverInfo.Address)
				&& int.TryParse(Environment.GetEnvironmentVariable("ACFA_COMMON_READERS_PORT") ?? string.Empty, out _serverInfo.Port)
			)
			{
				// Если есть валидные переменные IP и Порт, то будем исользовать их
				_serverInfo.IsExternal = true;
			}
			else
			{
				_serverInfo.Address = IPAddress.Loopback;
			}
		}

		/// <summary>
		/// Источник отмен, два дополнительных токена используются внутри класса через него
		/// </summary>
		private CancellationTokenSource _cts = new CancellationTokenSource();

		/// <summary>
		/// Список внутренних потоков, для возможности получения ошибок в потоках за пределами класса
		/// </summary>
		private List<Task> _tasks = new List<Task>();

		/// <summary>
		/// Асинхронный метод "запуска вебсервера"
		/// </summary>
		/// <param name="token"></param>
		/// <returns></returns>
		public async Task Start(CancellationToken token)
		{
			if (_disposed)
				throw new ObjectDisposedException(nameof(Client));

			// An empty hop to the thread pool, so the rest of the start-up runs off the caller's
			// context.
			await Task.Run(() =>
		   {
		   }).ConfigureAwait(false);

			// One token that fires on disposal, on the caller's cancel or after ten seconds,
			// bounding the whole start-up.
			using (var timeoutCts = CancellationTokenSource.CreateLinkedTokenSource(_cts.Token, token))
			{
				// Таймаут на 10 секунд
				timeoutCts.CancelAfter(TimeSpan.FromSeconds(10));
				try
				{
					// Старт сервера ICU в виде процесса, если сервер не внешний
					if (!_serverInfo.IsExternal)
					{
						// Blocks until the process prints its port, so the socket below connects
						// to the port reported.
						var process = startCrProcess(timeoutCts.Token);
						// Подписка на выход из процесса
						_tasks.Add(Task.Run(() => watchProcess(process, _cts.Token)));
					}

					// Кооперативный таск для вебсокета
					var closeTcs = new TaskCompletionSource<bool>();

					// Обработка закрытия ws
					EventHandler wsCloseHandler = (s, e) => closeTcs.TrySetResult(true);

					// Старт вебсокет клиента
					var ws = await startWebSocketClient(wsCloseHandler, timeoutCts.Token);

					// Подписка на закрытие ws
					_tasks.Add(watchWebSocketClient(ws, closeTcs, _cts.Token));
				}
				catch // Если есть ошибка, отменяем запуск и ожидаем завершения потоков
				{
					// Cancelling kills a half-started process through its registration before
					// waiting on the watchers, then the original error is rethrown.
					timeoutCts.Cancel();
					_cts.Cancel();
					await Task.WhenAny(Task.WhenAll(_tasks));
					throw;
				}
			}
		}

		/// <summary>
		/// Старт сервера ICU
		/// </summary>
		/// <param name="token"></param>
		/// <returns></returns>
		private Process startCrProcess(CancellationToken token)
		{
			// The server executable is looked for in an "unifiedcr" folder beside this assembly.
			var cur = new FileInfo(Assembly.GetExecutingAssembly().Location);
			var program = Path.Combine(cur.DirectoryName, "unifiedcr", "unifiedcr.exe");
			if (!File.Exists(program))
				throw new FileNotFoundException(Resources.ErrorServerExeIsNotFound);

			var process = Process.Start(new ProcessStartInfo(program, _serverInfo.StartArgs)
			{
				UseShellExecute = false,
				RedirectStandardOutput = true,
				CreateNoWindow = true
			});

			try
			{
				// При отключении закрыть процесс
				using (token.Register(process.Kill))
				{
					// The first output line containing a colon and digits gives the port, e.g.
					// "listening on :8123" sets 8123; output ending first counts as failure.
					while (!process.StandardOutput.EndOfStream) // Ожидание порта и старта сервера
					{
						var result = Regex.Match(process.StandardOutput.ReadLine(), @":(\d+)");
						if (result.Success)
						{
							_serverInfo.Port = int.Parse(result.Groups[1].Value);
							return process;
						}
					}

					// Reached when the process closes its output without ever reporting a port.
					throw new EndOfStreamException();
				}
			}
			catch (Exception ex) // Если что-то пошло не так, убиваем процесс
			{
				if (!process.HasExited) process.Kill();
				process.Dispose();
				throw new Exception(Resources.ErrorServerNotStarting, ex);
			}
		}

		/// <summary>
		/// Наблюдение за запущенным процессом сервера ICU
		/// </summary>
		/// <param name="process"></param>
		/// <param name="token"></param>
		private void watchProcess(Process process, CancellationToken token)
		{
			// Takes ownership of the process and disposes it on return; cancellation kills it,
			// ending the output loop.
			using (process)
			using (token.Register(() =>
			{
				if (!process.HasExited)
					try
					{
						Trace.TraceInformation("common_readers killing {0}", process.ProcessName);
						process.Kill();
					}
					catch (Exception e)
					{
						Trace.TraceError("common_readers killing error {0}", e.Message);
					}
			}))
			{
				// Output must keep being read, otherwise a full redirected pipe could stall the
				// server.
				while (!process.StandardOutput.EndOfStream)
				{
					Trace.TraceInformation("common_readers {0} output: {1}", Path.GetFileNameWithoutExtension(process.StartInfo.FileName), process.StandardOutput.ReadLine());
				}

				// После выхода из цикла - выход из процесса
				if (process.HasExited)
				{
					Message?.Invoke(new CrMessage { Text = $"{Path.GetFileNameWithoutExtension(process.StartInfo.FileName)} has exited with code {process.ExitCode}" });
				}
			}
		}

		/// <summary>
		/// Waits for the socket to close; a close event yields true, cancellation yields false, and
		/// whichever completes first decides how it is reported.
		/// </summary>
		private async Task watchWebSocketClient(WebSocket4Net.WebSocket ws, TaskCompletionSource<bool> closeTCS, CancellationToken token)
		{
			using (ws)
			using (token.Register(() =>
		   {
			   closeTCS.TrySetResult(false);
			   ws.Close();
		   }))
			{
				var result = await closeTCS.Task;

				if (result)
				{
					// При "неожиданном" закрытии
					{
						Trace.TraceError("common_readers ws closed unexpectedly");
						Message?.Invoke(new CrMessage { Text = "WebSocket has closed unexpectedly" });
					}
				}
				else
				{
					// При "штатном" закрытии
					Trace.TraceInformation("common_readers ws closed normally");
				}
			}
		}

		/// <summary>
		/// Обработка полученного сообщения от вебсокета
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ws_MessageReceived(object sender, MessageReceivedEventArgs e)
		{
			Trace.TraceInformation("common_readers ws message: {0}", e.Message);

			// При получении ответа от ICU преобразуем его к специальной схеме
			var ans = JsonConvert.DeserializeObject<WebSocketResult>(e.Message);
			// Non-JSON text makes deserialization throw inside the library's event handler.
			Message?.Invoke(new CrMessage { Text = ans.Model });
		}

		/// <summary>
		/// Обработка ошибки вебсокета
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ws_ErrorReceived(object sender, SuperSocket.ClientEngine.ErrorEventArgs e)
		{
			var ex = e.Exception?.Message ?? "Unknown error";
			Trace.TraceError("common_readers ws error: {0}", ex);
			Message?.Invoke(new CrMessage { Text = $"WebSocket Error: {ex}" });
		}

		/// <summary>
		/// Метод выполнения запроса
		/// </summary>
		/// <param name="requestData"></param>
		/// <param name="token"></param>
		/// <returns></returns>
		public async Task<Result> PerformAction(ReaderRequest requestData, CancellationToken token)
		{
			// Never throws on failure: transport errors and non-success codes are returned in
			// Result.Error.
			if (_disposed)
				throw new ObjectDisposedException(nameof(Client));

			try
			{
				var req = createRequest(HttpMethod.Post, "reader", requestData);
				var res = await _http.SendAsync(req, token);
				var content = await res.Content.ReadAsStringAsync();
				return res.IsSuccessStatusCode
					? JsonConvert.DeserializeObject<Result>(content)
					: new Result { Error = $"{res.StatusCode}:{content}" };
			}
			catch (Exception ex)
			{
				return new Result { Error = ex.Message };
			}
		}


		/// <summary>
		/// Any failure yields an empty options object instead of an exception.
		/// </summary>
		public async Task<ReaderOption> GetReaderOptions(CancellationToken token)
		{
			if (_disposed)
				throw new ObjectDisposedException(nameof(Client));

			try
			{
				var req = createRequest(HttpMethod.Get, "readers");
				var res = await _http.SendAsync(req, token);
				res.EnsureSuccessStatusCode();
				var content = await res.Content.ReadAsStringAsync();
				return JsonConvert.DeserializeObject<ReaderOption>(content);
			}
			catch
			{
				return new ReaderOption();
			}
		}

		/// <summary>
		/// Returns null on any failure, including a missing configuration.
		/// </summary>
		public async Task<ReaderRequest> LoadRequest(string uid, CancellationToken token)
		{
			if (_disposed)
				throw new ObjectDisposedException(nameof(Client));

			try
			{
				var req = createRequest(HttpMethod.Get, $"reader/{uid}/configuration");
				var res = await _http.SendAsync(req, token);
				res.EnsureSuccessStatusCode();
				var content = await res.Content.ReadAsStringAsync();
				return JsonConvert.DeserializeObject<ReaderRequest>(content);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Failures, including non-success codes, are swallowed, so the caller cannot tell whether
		/// the save took effect.
		/// </summary>
		public async Task SaveRequest(string uid, ReaderRequest requestData, CancellationToken token)
		{
			if (_disposed)
				throw new ObjectDisposedException(nameof(Client));

			try
			{
				var req = createRequest(HttpMethod.Post, $"reader/{uid}/configuration", requestData);
				var res = await _http.SendAsync(req, token);
				res.EnsureSuccessStatusCode();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Создание HTTP-запроса
		/// </summary>
		/// <param name="method"></param>
		/// <param name="path"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		private HttpRequestMessage createRequest(HttpMethod method, string path, object data = null)
		{
			// Path is resolved against BaseUri, which ends with a slash, so "reader" becomes
			// ".../unifiedcr/reader"; a leading slash would drop the language and service
			// segments.
			var request = new HttpRequestMessage(HttpMethod.Get, path)
			{
				Method = method,
				RequestUri = new Uri(_serverInfo.BaseUri, path),
			};

			request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("*/*"));
			request.Headers.UserAgent.Add(new ProductInfoHeaderValue("AM", "1.0.0"));
			// Bodies are sent without waiting for a 100-continue reply.
			request.Headers.ExpectContinue = false;
			if (data != null)
			{
				var json = JsonConvert.SerializeObject
				(
					data,
					Formatting.Indented
				);
				request.Content = new StringContent(json, Encoding.UTF8, "application/json");
			}

			return request;
		}

		/// <summary>
		/// Метод очистки
		/// </summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				_disposed = true;
				if (disposing)
				{
					_cts.Cancel();
					// Blocks until every watcher ends: the process is killed and the socket closed
					// by the cancelled token.
					Task.WhenAny(Task.WhenAll(_tasks)).Wait();
				}
			}
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
