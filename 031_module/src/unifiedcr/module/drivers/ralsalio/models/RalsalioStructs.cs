/*
 * Value records for a device entry with its parameters, and for API outcomes that default to
 * success.
 */
using dralaria.primitives.dto.meta;

namespace unifiedcr.module.drivers.ralsalio.models;

public record struct ReaderItem(string Value, Param[] Properties);

public record struct ApiResult(bool Success = true, string Message = "");

public record struct ApiResult<T>(T Data, bool Success = true, string ErrorMessage = "");
