/*
 * The base result starts with IsSuccess false and an empty ErrorMessage; the generic subclass adds
 * a Value and lists of errors per key.
 */
using System.Text.Json.Serialization;

namespace belviTor.Mobile.Shared.Features.Common.API.Responses;

public class Result
{
    public string ErrorMessage { get; set; } = string.Empty;

    public bool IsSuccess { get; set; }
}

public class Result<T> : Result
{
    public T? Value { get; set; }

    public Dictionary<string, List<string>>? Errors { get; set; }
}
