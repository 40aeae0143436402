using Sellerix.ByteParser;
using Sellerix.ByteParser.Generator.Attributes;

[assembly: GenerateDataType(typeof(Shop.Order))]
[assembly: GenerateDataType(typeof(Shop.Money))]
[module: GenerateDataType(typeof(Shop.Line))]
[assembly: GenerateDataType(typeof(Shop.Fixed))]
[assembly: GenerateDataType(typeof(Shop.Empty))]
[assembly: GenerateDataType(typeof(Shop.Wide))]
[assembly: GenerateDataType(typeof(Shop.Narrow))]

namespace Shop
{
    /// <summary>
    /// There is no member 0, so a default Status matches no name.
    /// </summary>
    public enum Status { Open = 1, Paid = 2 }

    /// <summary>
    /// This Money does not implement IBaseDTO; only its GenerateDataType attribute gives it a data
    /// type.
    /// </summary>
    public struct Money { public long Cents { get; set; } public string Currency { get; set; } }

    public class Order { public required string Id { get; set; } public int Count { get; set; } public Status Status { get; set; } public Money Total { get; set; } public string? Note { get; set; } }

    public record Line(string Sku, int Qty);

    public struct Fixed
    {
        public Fixed(string name, int x)
        {
            X = x;
            Name = name;
        }

        public int X { get; }

        public string Name { get; }
    }

    public class Empty { }

    /// <summary>
    /// Eight properties need two mask bytes. Narrow shares the first two names.
    /// </summary>
    public class Wide { public int A { get; set; } public int B { get; set; } public int C { get; set; } public int D { get; set; } public int E { get; set; } public int F { get; set; } public int G { get; set; } public int H { get; set; } }

    public class Narrow { public int A { get; set; } public int B { get; set; } }

    public static partial class Registry
    {
        /// <summary>
        /// "Shop.Dtos" yields Customer and Point; Kind and Helper lack IBaseDTO. Order comes from
        /// typeof.
        /// </summary>
        [InjectDataTypes("Shop.Dtos")]
        [InjectDataTypes("Shop.More")]
        [InjectDataTypes(typeof(Shop.Order))]
        public static partial IDataType[] All();

        /// <summary>
        /// No IBaseDTO types exist in this namespace, so this returns an empty sequence.
        /// </summary>
        [InjectDataTypes("Shop.Nowhere")]
        public static partial IEnumerable<IDataType> None();
    }
}

namespace Shop.Dtos
{
    public class Customer : IBaseDTO { public string? Name { get; set; } }

    public struct Point : IBaseDTO { public int X { get; set; } public int Y { get; set; } }

    public enum Kind { A = 1 }

    public class Helper { }
}
