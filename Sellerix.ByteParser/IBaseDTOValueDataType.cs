namespace Sellerix.ByteParser
{
    /// <summary>
    /// Implemented by the data types of value-type DTOs, whose view string joins the values.
    /// </summary>
    public interface IBaseDTOValueDataType
    {
        string ToViewStringSeparator { get; }
    }
}
