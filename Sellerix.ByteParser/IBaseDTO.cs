namespace Sellerix.ByteParser
{
    /// <summary>
    /// Marks a DTO type; InjectDataTypes with a namespace takes the types there that implement it.
    /// </summary>
    public interface IBaseDTO
    {
    }
}
