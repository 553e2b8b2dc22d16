namespace unifiedcr.module.middleware;

/// <summary>
/// Structured error response for HTTP API
/// </summary>
public class ErrorResponse
{
    /// <summary>
    /// Error code for client-side error handling
    /// </summary>
    public string? ErrorCode { get; set; }

    /// <summary>
    /// Human-readable error message
    /// </summary>
    public string? Message { get; set; }

    /// <summary>
    /// Optional detailed error information
    /// </summary>
    public string? Details { get; set; }

    /// <summary>
    /// HTTP request path that generated the error
    /// </summary>
    public string? Path { get; set; }

    /// <summary>
    /// HTTP method that generated the error
    /// </summary>
    public string? Method { get; set; }

    /// <summary>
    /// Timestamp when the error occurred
    /// </summary>
    public DateTime Timestamp { get; set; }

    /// <summary>
    /// Request trace identifier for debugging
    /// </summary>
    public string? TraceId { get; set; }
}

/// <summary>
/// Extension methods to register middleware
/// </summary>
public static class ExceptionHandlingExtensions
{
    /// <summary>
    /// Call this in app setup before the endpoints it should protect.
    /// </summary>
    public static IApplicationBuilder UseExceptionHandling(this IApplicationBuilder app)
    {
        return app.UseMiddleware<ExceptionHandlingMiddleware>();
    }
}
