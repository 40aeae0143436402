/*
 * Generates C# source for a serializer of a reference-type DTO by emitting a WriteData override
 * and a Read override from the type's analyzed properties. Both methods walk typeInfo.Properties
 * in the same order and use datatypesNames[i] as the serializer for property i, so one index ties
 * together a mask entry, a local and a serializer. The emitted format is a presence mask, then a
 * size, then the property payloads, which are buffered in a pooled writer; Read follows the same
 * order and uses the size to find the end of the block.
 */
using Microsoft.CodeAnalysis;

namespace Sellerix.ByteParser.Generator
{
    public class IBaseDTORefDataTypeGenerator : IBaseDTODataTypeGenerator
    {
        public IBaseDTORefDataTypeGenerator(string alias) : base(alias) { }

        /// <summary>
        /// The emitted method writes nothing at all for a null object. Properties go into
        /// innerWriter instead of the target writer because the size must come before them and is
        /// only known once all of them are written.
        /// </summary>
        protected override void WriteWriteDataMethod(DTOTypeInfo typeInfo, FileWriter fileWriter, string[] datatypesNames)
        {
            var properties = typeInfo.Properties;

            fileWriter.BeginMethod($"public override void WriteData(BinaryWriter writer, {typeInfo.TypeSymbol.Name} data)");
            fileWriter.WriteLine("if (data is null)");
            fileWriter.WriteLine("    return;");
            if (properties.Length > 0)
            {
                // The mask records which properties have a payload, with one bool per property
                // indexed like properties and datatypesNames.
                fileWriter.WriteLine($"Span<bool> mask = stackalloc bool[{properties.Length}];");
                fileWriter.WriteLine("var innerWriter = BinaryWriterStreamPool.Instance.GetObject();");
                fileWriter.BeginMethod("try");
                for (int i = 0; i < properties.Length; i++)
                {
                    var property = properties[i];
                    fileWriter.WriteLine($"var local{i} = data.{property.PropertySymbol.Name};");
                    // Required value types are always marked present and written, even when they
                    // hold their default, so reading never throws for them.
                    if (property.PropertySymbol.Type.IsValueType && property.IsRequired)
                    {
                        fileWriter.WriteLine($"mask[{i}] = true;");
                        fileWriter.WriteLine($"{datatypesNames[i]}.WriteData(innerWriter.BinaryWriter, local{i});");
                    }
                    else
                    {
                        // Optional values are written only when set: enums are compared against 0
                        // (C# allows a literal 0 against any enum), other value types against
                        // default(T), and references against null. For example, an optional int of
                        // 0 leaves mask[i] false and adds no bytes.
                        if (property.PropertySymbol.Type.BaseType?.ToDisplayString().Equals("System.Enum") == true)
                            fileWriter.WriteLine($"if(local{i} != 0)");
                        else if (property.PropertySymbol.Type.IsValueType)
                            fileWriter.WriteLine($"if(!local{i}.Equals(default({property.PropertySymbol.Type.ToDisplayString()})))");
                        else
                            fileWriter.WriteLine($"if(!(local{i} is null))");
                        fileWriter.WriteLine("{");
                        fileWriter.WriteLine($"    mask[{i}] = true;");
                        fileWriter.WriteLine($"    {datatypesNames[i]}.WriteData(innerWriter.BinaryWriter, local{i});");
                        fileWriter.WriteLine("}");
                        fileWriter.WriteLine("else");
                        // A required reference that is null throws before the mask is written; the
                        // finally below returns the innerWriter to the pool.
                        if (property.IsRequired && !property.PropertySymbol.Type.IsValueType)
                            fileWriter.WriteLine($@"    throw new Exception(""Type: '{typeInfo.TypeSymbol.Name}', property: '{property.PropertySymbol.Name}' is required and must have a value."");");
                        else
                            fileWriter.WriteLine($"    mask[{i}] = false;");
                    }
                }
                // The order on the wire is the mask, then the byte count of the buffered payload,
                // then the payload itself, and the generated Read reads them in this same order.
                fileWriter.WriteLine("DataTypeMask.WriteMask(writer, mask);");
                fileWriter.WriteLine("DataTypesSize.WriteSize(writer, (int)innerWriter.Length);");
                fileWriter.WriteLine("innerWriter.WriteTo(writer.BaseStream);");
                fileWriter.EndMethod();
                // The finally block returns the pooled writer on both success and exception,
                // including the throw for a required property.
                fileWriter.BeginMethod("finally");
                fileWriter.WriteLine("BinaryWriterStreamPool.Instance.PutObject(innerWriter);");
                fileWriter.EndMethod();
            }
            else
            {
                // With no properties, no buffer or size is emitted, only the mask call with null.
                fileWriter.WriteLine("DataTypeMask.WriteMask(writer, null);");
            }
            fileWriter.EndMethod();
        }

        /// <summary>
        /// The emitted Read reads the mask and the size, then calls ReadData once for each set mask
        /// entry, in property order.
        /// </summary>
        protected override void WriteReadMethod(DTOTypeInfo typeInfo, FileWriter fileWriter, string[] datatypesNames)
        {
            var properties = typeInfo.Properties;

            fileWriter.BeginMethod($"protected override {typeInfo.TypeSymbol.Name} Read(BinaryReader reader)");
            if (properties.Length > 0)
            {
                fileWriter.WriteLine($"Span<bool> mask = stackalloc bool[{properties.Length}];");
                fileWriter.WriteLine("DataTypeMask.ReadMask(reader, mask);");
                fileWriter.WriteLine("var size = DataTypesSize.ReadSize(reader);");
                fileWriter.WriteLine("var baseStream = reader.BaseStream;");
                // startPosition marks where the payload begins, so the end of the block can be
                // found from size.
                fileWriter.WriteLine("var startPosition = baseStream.Position;");
                for (int i = 0; i < properties.Length; i++)
                {
                    var property = properties[i];
                    // Locals start at default, so unset optional properties keep default values in
                    // the result.
                    fileWriter.WriteLine($"{property.PropertySymbol.Type.ToDisplayString()} local{i} = default;");
                    fileWriter.WriteLine($"if (mask[{i}])");
                    fileWriter.WriteLine($"    local{i} = {datatypesNames[i]}.ReadData(reader);");
                    // A required property whose mask entry is false makes the emitted Read throw,
                    // while optional ones just stay default.
                    if (property.IsRequired)
                    {
                        fileWriter.WriteLine("else");
                        fileWriter.WriteLine($"    throw new Exception(\"Type: '{typeInfo.TypeSymbol.Name}', property: '{property.PropertySymbol.Name}' must have a value.\");");
                    }
                }
                fileWriter.WriteLine("var endPosition = baseStream.Position;");
                // If the reads used fewer bytes than size, the stream jumps to the end of the
                // block. For example, with start 100, size 20 and end 112, the position moves to
                // 120. If the reads went past that point, the position is left as it is.
                fileWriter.WriteLine("if (endPosition < startPosition + size)");
                fileWriter.WriteLine("    baseStream.Position = startPosition + size;");
                // Without a constructor mapping, properties are set through an object initializer,
                // so they must be settable.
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
                    // Each entry of ConctructorToProperties is a property index that names which
                    // local fills that argument position, so [2, 0] emits new T(local2, local0).
                    // The last argument is written separately so the parenthesis closes without a
                    // trailing comma.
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
                // With no properties, the emitted Read consumes no bytes and calls the
                // parameterless constructor.
                fileWriter.WriteLine($"return new {typeInfo.TypeSymbol.Name}();");
            }
            fileWriter.EndMethod();
        }
    }
}
