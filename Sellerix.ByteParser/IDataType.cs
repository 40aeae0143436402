namespace Sellerix.ByteParser
{
    /// <summary>
    /// Implemented by every data type, so one array holds the data types of different DTOs.
    /// </summary>
    public interface IDataType
    {
    }
}
