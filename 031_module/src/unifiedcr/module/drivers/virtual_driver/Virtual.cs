/*
 * Simulates a card reader with no hardware. It reports one reader built from configuration, and it
 * answers three action ids with random identifiers, random hex values or a person record read from
 * a JSON file. UseFunction is the entry point for actions: it starts a background loop that sends
 * progress text through the messenger at a configured interval, launches the chosen action and
 * waits for the configured request delay. It then returns the action's result and stops the loop.
 * Both timings come from VirtualOptions as TimeSpan strings.
 */
using dralaria.boilerplate.data.extensions;
using dralaria.primitives.dto.meta;
using dralaria.primitives.server.exceptions;

using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

using System.Globalization;

using unifiedcr.module.configuration;
using unifiedcr.module.drivers.extensions;
using unifiedcr.module.drivers.virtual_driver.models;
using unifiedcr.module.model;

namespace unifiedcr.module.drivers.virtual_driver;

/// <summary>
/// Virtual driver
/// </summary>
public class Virtual
  : IReader {

  /// <summary>
  /// Driver name
  /// </summary>
  public const string DRIVER_NAME = "virtual";

  /// <summary>
  /// Driver name
  /// </summary>
  public string Driver => DRIVER_NAME;

  /// <summary>
  /// Logger
  /// </summary>
  private readonly ILogger _logger;

  /// <summary>
  /// Options of driver
  /// </summary>
  private readonly IOptions<VirtualOptions> _options;

  /// <summary>
  /// Factory of configuration
  /// </summary>
  private readonly Func<string, CultureInfo, Configuration> _factory;

  /// <summary>
  /// Messenger
  /// </summary>
  private readonly IMessenger _messenger;

  /// <summary>
  /// Contstructor
  /// </summary>
  /// <param name="factory">Factory of the configuration</param>
  /// <param name="logger">Logger</param>
  /// <param name="options">Options of driver</param>
  /// <param name="messenger">Messenger</param>
  public Virtual(
      ILogger<Virtual> logger,
      IOptions<VirtualOptions> options,
      Func<string, CultureInfo, Configuration> factory,
      IMessenger messenger
    ) {
    _logger = logger;
    _options = options;
    _factory = factory;
    _messenger = messenger;
  }

  /// <summary>
  /// Get configuration
  /// </summary>
  /// <returns>Configuration</returns>
  private Configuration getConfiguration(CultureInfo culture) => _factory(Driver, culture);

  /// <summary>
  ///  Get readers
  /// </summary>
  /// <param name="culture">Culture</param>
  /// <param name="token">Token for canellation</param>
  public async ValueTask<ReaderResponse[]> GetReaders(
    CultureInfo culture,
    CancellationToken token) {
    // A new configuration is made through the factory on every call, keyed by this driver's name
    // and the caller's culture.
    var config = getConfiguration(culture);
    // The virtual driver always reports exactly one reader, described by that configuration.
    return [await config.GetConfiguration(token)];
  }

  /// <summary>
  ///  Function list
  /// </summary>
  /// <param name="function">Working function</param>
  /// <param name="culture">Culture</param>
  /// <param name="token">Token for canellation</param>
  /// <exception cref="ArgumentException">Not support function with given id</exception>
  public async ValueTask<Result<Param[]>> UseFunction(
    ReaderRequest function,
    CultureInfo culture,
    CancellationToken token) {
    // Progress messages start before the action is chosen and stop once its result is back (or
    // the id below is rejected).
    using var progress = CancellationTokenSource.CreateLinkedTokenSource(token);
    // The loop shares the linked token, so cancelling progress in finally stops it without
    // cancelling the caller's token. The first message goes out only after one interval has
    // passed.
    var sending = runMessageSending($"Driver: {function.Driver}. Function: {function.Action.Id}", progress.Token);
    try {
      // The chosen action starts here, before the delay below, so it runs alongside the delay. An
      // unknown id throws ArgumentException before any waiting, and finally still stops the
      // message loop.
      var task = function.Action.Id switch {
        "uid" => getUid(function.Action, culture, token),
        "data_read" => getData(culture, token),
        "read_mykad" => getMykadData(culture, token),
        _ => throw new ArgumentException(function.Action.Id),
      };
      // Waits for the request delay or for the message loop to end, whichever comes first. WhenAny
      // does not rethrow, so a cancelled caller token ends the wait without an exception here.
      // With RequestDelay "00:00:01.500" the result is held back at least 1.5 s unless the loop
      // ends sooner; the default of zero adds no wait.
      await Task.WhenAny([sending, Task.Delay(TimeSpan.Parse(_options.Value.RequestDelay), token)]);
      // Any exception from the action surfaces here, such as NotImplementedException for an
      // unknown uid format.
      return await task;
    }
    finally {
      // Cancelling makes WaitForNextTickAsync throw inside the loop, so the loop stops sending
      // once the result is ready or an error leaves the method.
      progress.Cancel();
    }
  }

  /// <summary>
  ///  Get uid
  /// </summary>
  /// <param name="action">Action</param>
  /// <param name="culture">Culture</param>
  /// <param name="token">Token for canellation</param>
  private async ValueTask<Result<Param[]>> getUid(
    Reaction action,
    CultureInfo culture,
    CancellationToken token) {
    // Yields so the caller gets the pending task back before the identifier is built.
    await Task.Yield();
    var rnd = new Random();
    // Eight random bytes form the identifier, and a new value is drawn on every call.
    var data = new byte[8];
    rnd.NextBytes(data);
    // The action's first two outputs are taken as the card number and the facility; an action with
    // fewer than two outputs fails here.
    var numberOutput = action.Output[0];
    var facilityOutput = action.Output[1];

    // The integer input with id format picks the encoding. Values 0 to 9 are handled: formats 2,
    // 3, 8 and 9 take the facility from the identifier, and the rest fix it to "m" or "mh". Any
    // other value throws NotImplementedException.
    var format = action.Input.GetIntById("format");
    var id = new Identifier(data);
    return new Result<Param[]>(
      "",
      format switch {
        0 => [
          numberOutput with { Value = id.GetNumber().Card },
          facilityOutput with { Value = "m" }
        ],
        1 => [
          numberOutput with { Value = id.GetHexNumber().Card },
          facilityOutput with { Value = "mh" }
        ],
        2 => [
          numberOutput with { Value = id.GetW24().Card },
          facilityOutput with { Value = id.GetW24().Facility }
        ],
        3 => [
          numberOutput with { Value = id.GetW32().Card },
          facilityOutput with { Value = id.GetW32().Facility }
        ],
        4 => [
          numberOutput with { Value = id.GetW24d().Card },
          facilityOutput with { Value = "m" }
        ],
        5 => [
          numberOutput with { Value = id.GetW32d().Card },
          facilityOutput with { Value = "m" }
        ],
        6 => [
          numberOutput with { Value = id.GetHidNumber().Card },
          facilityOutput with { Value = "m" }
        ],
        7 => [
          numberOutput with { Value = id.GetHidHex().Card },
          facilityOutput with { Value = "mh" }
        ],
        8 => [
          numberOutput with { Value = id.GetHidW24().Card },
          facilityOutput with { Value = id.GetHidW24().Facility }
        ],
        9 => [
          numberOutput with { Value = id.GetHidW32().Card },
          facilityOutput with { Value = id.GetHidW32().Facility }
        ],
        _ => throw new NotImplementedException()
      }
    );
  }

  /// <summary>
  ///  Get some data
  /// </summary>
  /// <param name="culture">Culture</param>
  /// <param name="token">Token for canellation</param>
  private async ValueTask<Result<Param[]>> getData(
    CultureInfo culture,
    CancellationToken token) {
    // Unlike getUid, this looks the action up in configuration rather than using the request's
    // action, so the outputs follow the configured data_read definition.
    var action = await getConfiguration(culture).GetAction("data_read", token);
    var output = new Param[action.Output.Length];
    for (var i = 0; i < action.Output.Length; i++) {
      // Each output gets its own non-negative 64-bit random value in uppercase hex; for example,
      // 255 becomes "FF". An action with no outputs yields an empty result.
      output[i] = action.Output[i] with { Value = Random.Shared.NextInt64().ToString("X") };
    }
    return new Result<Param[]>("", output);
  }


  /// <summary>
  ///  Get some data
  /// </summary>
  /// <param name="culture">Culture</param>
  /// <param name="token">Token for canellation</param>
  private async ValueTask<Result<Param[]>> getMykadData(
    CultureInfo culture,
    CancellationToken token) {
    await Task.Yield();
    var param = new Param();
    // The mock record is read from data/mock/mykad.json under the application's base directory; a
    // missing file makes the StreamReader constructor throw.
    var path = Path.Combine(AppContext.BaseDirectory, "data", "mock", "mykad.json");
    using var reader = new StreamReader(path);
    var text = reader.ReadToEnd();
    // A file whose content is JSON null deserializes to null and is reported as a CoreException
    // with the JSON processing error.
    var user = System.Text.Json.JsonSerializer.Deserialize<User>(text)
      ?? throw new CoreException(
          "User is null",
          dralaria.primitives.CoreError.JsonProcessing
          );

    // Thirteen parameters are built from an empty Param, each given only an Id and a Value. The
    // gender flag becomes 1 for true and 0 for false, and the other fields pass through unchanged.
    return new Result<Param[]>(
      "",
      [
        param with {
          Value = user.Name,
          Id = "name"
        },
        param with {
          Value = user.Gender ? 1 : 0,
          Id = "gender"
        },
        param with {
          Value = user.IdNum,
          Id = "external_id"
        },
        param with {
          Value =user.Citizenship,
          Id = "citizenship"
        },
        param with {
          Value = user.Race,
          Id = "race"
        },
        param with {
          Value = user.Religion,
          Id = "religion"
        },
        param with {
          Value = user.IssuedDate,
          Id = "issued_date"
        },
        param with {
          Value = user.BirthDate,
          Id = "birth_date"
        },
        param with {
          Value = user.VisitBirthplace,
          Id = "visit_birthplace"
        },
        param with {
          Value = user.Address,
          Id = "address"
        },
        param with {
          Value = user.Photo,
          Id = "photo"
        },
        param with {
          Value = user.RightThumprint,
          Id = "right_thumprint"
        },
        param with {
          Value = user.LeftThumprint,
          Id = "left_thumprint"
        },
        ]
    );
  }

  /// <summary>
  ///  Run messaging about progress
  /// </summary>
  /// <param name="message">Message</param>
  /// <param name="token">Token for canellation</param>
  private Task runMessageSending(string message, CancellationToken token) {
    return Task.Run(async () => {
      // The interval string is parsed each time a loop starts, in TimeSpan form such as
      // "00:00:00.500" for half a second. The timer is disposed when the loop ends.
      using var timer = new PeriodicTimer(TimeSpan.Parse(_options.Value.MessengerSendingInterval));
      // WaitForNextTickAsync throws on cancellation rather than returning false, so the task ends
      // cancelled when UseFunction cancels the linked token.
      while (await timer.WaitForNextTickAsync(token)) {
        // Each message carries the local time of day at which it was sent, appended to the driver
        // and function text.
        await _messenger.SendData(
          $"{message}. Timespan: {DateTime.Now.TimeOfDay}",
          token);
      }
    });
  }

}
