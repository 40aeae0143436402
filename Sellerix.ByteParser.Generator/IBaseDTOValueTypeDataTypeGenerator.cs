/*
 * Emits C# source text for a generated data-type class that turns one DTO type into bytes and
 * back, into a comma-separated view string, and back out of parsed text. Each Write method opens a
 * method with BeginMethod, writes its body through the FileWriter, and closes it with EndMethod.
 * All of them rely on datatypesNames[i] naming the data-type member for typeInfo.Properties[i], so
 * the two arrays must have the same length and order. Read and CustomParse build the object with
 * an object initializer, or with a constructor when ConctructorToProperties is non-empty.
 */
namespace Sellerix.ByteParser.Generator
{
    public class IBaseDTOValueTypeDataTypeGenerator : IBaseDTODataTypeGenerator
    {
        public IBaseDTOValueTypeDataTypeGenerator(string alias) : base(alias)
        {
        }

        protected override string[] GetImplementadInterfaces()
        {
            return new[] { "IBaseDTOValueDataType" };
        }

        protected override void WriteWriteDataMethod(DTOTypeInfo typeInfo, FileWriter fileWriter, string[] datatypesNames)
        {
            fileWriter.BeginMethod($"public override void WriteData(BinaryWriter writer, {typeInfo.TypeSymbol.Name} data)");
            var properties = typeInfo.Properties;
            if (properties.Length > 0)
            {
                // Every property is copied into a local, and reference-typed ones are
                // null-checked, before the second loop writes anything, so a missing value throws
                // before any bytes reach the writer.
                for (int i = 0; i < properties.Length; i++)
                {
                    var property = properties[i];
                    fileWriter.WriteLine($"var local{i} = data.{property.PropertySymbol.Name};");
                    // Value types are not checked because they cannot be null; a Nullable<T>
                    // property also counts as a value type here, so it gets no check.
                    if (!property.PropertySymbol.Type.IsValueType)
                    {
                        fileWriter.WriteLine($"if(local{i} is null)");
                        fileWriter.WriteLine($"    throw new Exception(\"Type: '{typeInfo.TypeSymbol.Name}', property: '{property.PropertySymbol.Name}' is required and must have a value.\");");
                    }
                }

                for (int i = 0; i < properties.Length; i++)
                {
                    fileWriter.WriteLine($"{datatypesNames[i]}.WriteData(writer, local{i});");
                }
            }
            fileWriter.EndMethod();
        }

        protected override void WriteReadMethod(DTOTypeInfo typeInfo, FileWriter fileWriter, string[] datatypesNames)
        {
            fileWriter.BeginMethod($"protected override {typeInfo.TypeSymbol.Name} Read(BinaryReader reader)");
            var properties = typeInfo.Properties;
            if (properties.Length > 0)
            {
                for (int i = 0; i < properties.Length; i++)
                {
                    // Fields are read in property order, the same order WriteData writes them, so
                    // the bytes are consumed in the layout they were produced in.
                    fileWriter.WriteLine($"var local{i} = {datatypesNames[i]}.ReadData(reader);");
                }

                // With no constructor mapping, every property is assigned through an object
                // initializer, which needs settable properties and a parameterless constructor.
                if (typeInfo.ConctructorToProperties.Length == 0)
                {
                    fileWriter.WriteLine($"return new {typeInfo.TypeSymbol.Name}");
                    fileWriter.WriteLine("{");
                    for (int i = 0; i < properties.Length; i++)
                    {
                        var property = properties[i];
                        fileWriter.WriteLine($"    {property.PropertySymbol.Name} = local{i},");
                    }
                    fileWriter.WriteLine("};");
                }
                else
                {
                    fileWriter.Write($"return new {typeInfo.TypeSymbol.Name}(");
                    // ConctructorToProperties holds property indices in parameter order; for
                    // example, [2, 0] emits new T(local2, local0);. The last argument is written
                    // on its own line so that no comma trails it.
                    for (int i = 0; i < typeInfo.ConctructorToProperties.Length - 1; i++)
                    {
                        fileWriter.Write($"local{typeInfo.ConctructorToProperties[i]}, ");
                    }
                    fileWriter.WriteLine($"local{typeInfo.ConctructorToProperties[typeInfo.ConctructorToProperties.Length - 1]});");
                }
            }
            else
            {
                // With no properties, nothing is read from the stream and the parameterless
                // constructor is called.
                fileWriter.WriteLine($"return new {typeInfo.TypeSymbol.Name}();");
            }
            fileWriter.EndMethod();
        }

        protected override void WriteToViewString(DTOTypeInfo typeInfo, FileWriter fileWriter, string[] datatypesNames)
        {
            fileWriter.BeginMethod($"public override string ToViewString({typeInfo.TypeSymbol.Name} data)");
            var properties = typeInfo.Properties;
            if (properties.Length > 0)
            {
                fileWriter.Write("return $\"");
                // The last property is left out of the loop so that it can close the string
                // without a trailing comma; with properties A and B and members n0 and n1, the
                // code emitted is return $"{n0.ToViewString(data.A)},{n1.ToViewString(data.B)}";.
                for (int i = 0; i < properties.Length - 1; i++)
                {
                    fileWriter.Write("{" + datatypesNames[i] + ".ToViewString(data." + properties[i].PropertySymbol.Name + ")},");
                }
                fileWriter.WriteLine("{" + datatypesNames[datatypesNames.Length - 1] + ".ToViewString(data." + properties[properties.Length - 1].PropertySymbol.Name + ")}\";");
            }
            else
            {
                // With no properties, the view string is default, which is null for string.
                fileWriter.WriteLine("return default;");
            }
            fileWriter.EndMethod();
        }

        protected override void WriteCustomParse(DTOTypeInfo typeInfo, FileWriter fileWriter, string[] datatypesNames)
        {
            fileWriter.BeginMethod($"public override {typeInfo.TypeSymbol.Name} CustomParse(string value)");
            var properties = typeInfo.Properties;
            if (properties.Length > 0)
            {
                // Empty fields are kept, so each field stays at its property's index; fewer fields
                // than properties makes strings[i] throw.
                fileWriter.WriteLine("var strings = value.Split(new[] { ',' }, StringSplitOptions.None);");
                for (int i = 0; i < properties.Length; i++)
                {
                    // Field i feeds property i, which matches the order ToViewString joins them
                    // in.
                    fileWriter.WriteLine($"var local{i} = {datatypesNames[i]}.CustomParse(strings[{i}]);");
                }

                // Construction mirrors the Read method, so parsed and deserialized objects are
                // built the same way.
                if (typeInfo.ConctructorToProperties.Length == 0)
                {
                    fileWriter.WriteLine($"return new {typeInfo.TypeSymbol.Name}");
                    fileWriter.WriteLine("{");
                    for (int i = 0; i < properties.Length; i++)
                    {
                        var property = properties[i];
                        fileWriter.WriteLine($"    {property.PropertySymbol.Name} = local{i},");
                    }
                    fileWriter.WriteLine("};");
                }
                else
                {
                    fileWriter.Write($"return new {typeInfo.TypeSymbol.Name}(");
                    for (int i = 0; i < typeInfo.ConctructorToProperties.Length - 1; i++)
                    {
                        fileWriter.Write($"local{typeInfo.ConctructorToProperties[i]}, ");
                    }
                    fileWriter.WriteLine($"local{typeInfo.ConctructorToProperties[typeInfo.ConctructorToProperties.Length - 1]});");
                }
            }
            else
            {
                fileWriter.WriteLine($"return new {typeInfo.TypeSymbol.Name}();");
            }
            fileWriter.EndMethod();
        }

        protected override void WriteAdditionalMembers(DTOTypeInfo typeInfo, FileWriter fileWriter, string[] datatypesNames)
        {
            // The comma emitted here is the same separator that ToViewString joins with and
            // CustomParse splits on.
            fileWriter.WriteLine("public string ToViewStringSeparator => \",\";");
        }
    }
}
