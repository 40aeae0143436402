using Sellerix.ByteParser;

namespace Shop.More;

/// <summary>
/// This type is picked up by InjectDataTypes("Shop.More") because it implements IBaseDTO.
/// </summary>
public class Tag : IBaseDTO { public string? Text { get; set; } }
