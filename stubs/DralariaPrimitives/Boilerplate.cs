// Stand-in for the maker's dralaria.boilerplate library (card identifier and its number models,
// request helpers), which can't be had: only the members the unifiedcr service (031) calls.
using Microsoft.AspNetCore.Http;

namespace dralaria.boilerplate.data.model
{
    /// <summary>The raw bytes read from a card.</summary>
    public record Identifier(byte[] Data);

    /// <summary>A card number with the sector block and keys it was read with.</summary>
    public record struct SmartCard
    {
        public string Card { get; set; }
        public int Block { get; set; }
        public string KeyA { get; set; }
        public string KeyB { get; set; }
    }

    /// <summary>A Wiegand card number; Size is its length in bytes (3 = 24 bit, 4 = 32 bit).</summary>
    public record struct Wiegand
    {
        public uint Card { get; set; }
        public uint Facility { get; set; }
        public int Size { get; set; }
    }
}

namespace dralaria.boilerplate.data.extensions
{
    /// <summary>Runs the action when disposed (at the end of the using scope).</summary>
    public sealed class Defer(Action action) : IDisposable
    {
        private Action? _action = action;

        public void Dispose()
        {
            Interlocked.Exchange(ref _action, null)?.Invoke();
        }
    }

    public static class ResultExt
    {
        /// <summary>The endpoint's answer: the value of the task, written as JSON; a fault goes on to the exception middleware.</summary>
        public static async Task<IResult> GetResult<T>(ValueTask<T> task, HttpContext context)
        {
            var value = await task;
            return Results.Json(value, statusCode: StatusCodes.Status200OK);
        }
    }
}
