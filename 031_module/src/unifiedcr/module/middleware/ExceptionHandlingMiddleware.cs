/*
 * Wraps the rest of the ASP.NET Core pipeline, logs any exception that escapes it, and answers
 * with a camelCase JSON ErrorResponse instead. The exception's type chooses the HTTP status, an
 * error code, and whether the exception text goes into Message or Details. Each response also gets
 * the request path, method, trace identifier and a UTC timestamp. It only sees failures from
 * components that run after it, so its position in the pipeline decides what it covers.
 */
using System.Net;
using System.Text.Json;
using unifiedcr.module.configuration.exceptions;
using unifiedcr.module.drivers.exceptions;

namespace unifiedcr.module.middleware;

/// <summary>
/// Middleware to globally handle exceptions and return structured error responses
/// </summary>
public class ExceptionHandlingMiddleware
{
    private readonly RequestDelegate _next;
    private readonly ILogger<ExceptionHandlingMiddleware> _logger;

    public ExceptionHandlingMiddleware(RequestDelegate next, ILogger<ExceptionHandlingMiddleware> logger)
    {
        _next = next;
        _logger = logger;
    }

    public async Task InvokeAsync(HttpContext context)
    {
        try
        {
            // Every later middleware and endpoint runs inside this await, so their exceptions land
            // in the catch below.
            await _next(context);
        }
        catch (Exception exception)
        {
            _logger.LogError(exception,
                "An unhandled exception occurred while processing request {RequestPath} {RequestMethod}",
                context.Request.Path, context.Request.Method);

            // Logging happens before the response is written, so the failure is recorded even if
            // writing the error body fails.
            await HandleExceptionAsync(context, exception);
        }
    }

    /// <summary>
    /// Fills in the request data first, then lets the switch set status, code and texts before
    /// serializing.
    /// </summary>
    private static Task HandleExceptionAsync(HttpContext context, Exception exception)
    {
        context.Response.ContentType = "application/json";

        var response = new ErrorResponse
        {
            Timestamp = DateTime.UtcNow,
            Path = context.Request.Path,
            Method = context.Request.Method,
            TraceId = context.TraceIdentifier
        };

        // Set status code and error details based on exception type
        switch (exception)
        {
            // C# takes the first case whose type matches, so an exception type must sit above any
            // base type it derives from, or the base case will take it.
            case ConfigurationNotFoundException nfEx:
                context.Response.StatusCode = (int)HttpStatusCode.NotFound;
                response.ErrorCode = "CONFIGURATION_NOT_FOUND";
                response.Message = nfEx.Message;
                response.Details = $"Configuration ID: {nfEx.ConfigurationId}";
                break;

            case InvalidConfigurationException invEx:
                context.Response.StatusCode = (int)HttpStatusCode.BadRequest;
                response.ErrorCode = "INVALID_CONFIGURATION";
                response.Message = invEx.Message;
                response.Details = $"Property: {invEx.PropertyName}";
                break;

            case ConfigurationSerializationException serEx:
                context.Response.StatusCode = (int)HttpStatusCode.BadRequest;
                response.ErrorCode = "CONFIGURATION_SERIALIZATION_ERROR";
                // Fixed message for clients; the exception's own text moves to Details.
                response.Message = "Failed to serialize/deserialize configuration data";
                response.Details = serEx.Message;
                break;

            case DriverNotFoundException driverNfEx:
                context.Response.StatusCode = (int)HttpStatusCode.NotFound;
                response.ErrorCode = "DRIVER_NOT_FOUND";
                response.Message = driverNfEx.Message;
                response.Details = $"Driver: {driverNfEx.DriverName}";
                break;

            // This is the exception ReaderFactory lets pass through unwrapped; it maps to 503.
            case SmartCardServiceNotRunningException scSvcEx:
                context.Response.StatusCode = (int)HttpStatusCode.ServiceUnavailable;
                response.ErrorCode = "SMART_CARD_SERVICE_NOT_RUNNING";
                response.Message = scSvcEx.Message;
                response.Details = "The Smart Card service (SCardSvr) must be running to access smart card readers. Please start the service and try again.";
                break;

            case SerialPortConnectionException serialEx:
                context.Response.StatusCode = (int)HttpStatusCode.ServiceUnavailable;
                response.ErrorCode = "SERIAL_PORT_CONNECTION_ERROR";
                response.Message = serialEx.Message;
                response.Details = $"COM port: {serialEx.PortName}. Please verify the port exists, is not in use, and you have permission to access it.";
                break;

            // Catches driver exceptions not matched by a more specific case above; Message is
            // generic and the original text goes to Details.
            case DriverException driverEx:
                context.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                response.ErrorCode = "DRIVER_ERROR";
                response.Message = "An error occurred while processing the driver request";
                response.Details = driverEx.Message;
                break;

            case ConfigurationException configEx:
                context.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                response.ErrorCode = "CONFIGURATION_ERROR";
                response.Message = "An error occurred while processing the configuration";
                response.Details = configEx.Message;
                break;

            // Also matches TaskCanceledException, which derives from OperationCanceledException,
            // so both give 408.
            case OperationCanceledException canceledEx:
                context.Response.StatusCode = (int)HttpStatusCode.RequestTimeout;
                response.ErrorCode = "REQUEST_TIMEOUT";
                response.Message = "The request was cancelled or timed out";
                response.Details = canceledEx.Message;
                break;

            // Any System.Text.Json JsonException thrown further down the pipeline, not only one
            // from parsing the request body, ends up as 400 here.
            case JsonException jsonEx:
                context.Response.StatusCode = (int)HttpStatusCode.BadRequest;
                response.ErrorCode = "INVALID_JSON";
                response.Message = "The request body contains invalid JSON";
                response.Details = jsonEx.Message;
                break;

            // Also matches ArgumentNullException and ArgumentOutOfRangeException, which derive
            // from ArgumentException.
            case ArgumentException argEx:
                context.Response.StatusCode = (int)HttpStatusCode.BadRequest;
                response.ErrorCode = "INVALID_ARGUMENT";
                response.Message = "One or more arguments are invalid";
                response.Details = argEx.Message;
                break;

            case UnauthorizedAccessException unauthorizedEx:
                context.Response.StatusCode = (int)HttpStatusCode.Unauthorized;
                response.ErrorCode = "UNAUTHORIZED";
                response.Message = "Access is denied";
                response.Details = unauthorizedEx.Message;
                break;

            default:
                // For unknown exceptions, return a generic error
                context.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                response.ErrorCode = "INTERNAL_SERVER_ERROR";
                response.Message = "An unexpected error occurred while processing your request";
                // Details carries the exception message as-is for any unmatched type.
                response.Details = exception.Message;
                break;
        }

        // CamelCase renames properties in the JSON body; for example, ErrorCode becomes errorCode
        // and TraceId becomes traceId.
        var jsonOptions = new JsonSerializerOptions
        {
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase
        };

        return context.Response.WriteAsJsonAsync(response, jsonOptions);
    }
}
