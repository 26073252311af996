/*
 * Lets a JSON null deserialize into a non-nullable decimal as 0. Writing emits only a number, so a
 * value that was read from null is written back as 0, not null.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace telmeRex.API.Shared.ApiClients.Iiko.Json;

/// <summary>
/// Reads a JSON <c>null</c> as <c>0</c> instead of failing.
/// </summary>
public sealed class NullAsDefaultDecimalConverter : JsonConverter<decimal>
{
    /// <summary>
    /// Without this the serializer would not pass a null token to Read for a value type.
    /// </summary>
    public override bool HandleNull => true;

    public override decimal Read( ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options )
    {
        if ( reader.TokenType == JsonTokenType.Null )
            return 0m;

        return reader.GetDecimal();
    }

    public override void Write( Utf8JsonWriter writer, decimal value, JsonSerializerOptions options )
    {
        writer.WriteNumberValue( value );
    }
}
