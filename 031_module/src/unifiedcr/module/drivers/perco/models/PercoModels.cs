namespace unifiedcr.module.drivers.perco.models;

/// <summary>The reader models the driver reads: IR-18 answers card info, IR-15 the UID alone.</summary>
public enum PercoReader
{
    IR18 = 0,
    IR15 = 1,
}

/// <summary>A reader on a serial port.</summary>
public interface IPercoApi : IDisposable
{
    void Connect();

    ValueTask<CardInfoResponse> GetCardInfo(CancellationToken token);

    ValueTask<UidResponse> GetUid(CancellationToken token);
}

/// <summary>Result 0 is success; IsCardExisted tells whether a card is on the reader.</summary>
public record struct CardInfoResponse(byte Result, byte[] Uid, bool IsCardExisted);

/// <summary>Result 0 is success, 19 is "no card yet".</summary>
public record struct UidResponse(byte Result, byte[] Uid);
