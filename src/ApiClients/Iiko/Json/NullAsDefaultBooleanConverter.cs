/*
 * Lets a JSON null deserialize into a non-nullable bool as false. Writing emits only true or
 * false, so a false that was read from null is written back as false, not null.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace telmeRex.API.Shared.ApiClients.Iiko.Json;

/// <summary>
/// Reads a JSON <c>null</c> as <c>false</c> instead of failing.
/// </summary>
public sealed class NullAsDefaultBooleanConverter : JsonConverter<bool>
{
    /// <summary>
    /// Without this the serializer would not pass a null token to Read for a value type.
    /// </summary>
    public override bool HandleNull => true;

    public override bool Read( ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options )
    {
        if ( reader.TokenType == JsonTokenType.Null )
            return false;

        return reader.GetBoolean();
    }

    public override void Write( Utf8JsonWriter writer, bool value, JsonSerializerOptions options )
    {
        writer.WriteBooleanValue( value );
    }
}
