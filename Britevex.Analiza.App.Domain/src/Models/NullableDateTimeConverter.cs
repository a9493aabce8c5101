/*
 * Reads a nullable date from JSON leniently, so that null, empty, the text "null" or an
 * unparseable string gives null instead of an error. Writes dates as text with millisecond
 * precision and no offset. AddDocument applies it to the cancel date.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Britevex.Analiza.App.Domain.Models;

public class NullableDateTimeConverter : JsonConverter<DateTime?> {
    public override DateTime? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // Si el token es null, retornamos null directamente
        if (reader.TokenType == JsonTokenType.Null)
            return null;

        // Si viene como string, intentamos parsearlo
        if (reader.TokenType == JsonTokenType.String)
        {
            var dateString = reader.GetString();
            
            // The text is lowercased before the check, so "NULL" or "Null" also count as missing.
            if (string.IsNullOrEmpty(dateString) || dateString.ToLower() == "null")
                return null;

            // Parses with the current culture's rules; a string it cannot parse yields null rather
            // than an error.
            if (DateTime.TryParse(dateString, out var date))
                return date;

            return null;
        }

        // Si no es string ni null (raro), intentamos leer como DateTime normal
        try
        {
            return JsonSerializer.Deserialize<DateTime?>(ref reader, options);
        }
        catch
        {
            return null;
        }
    }

    public override void Write(Utf8JsonWriter writer, DateTime? value, JsonSerializerOptions options)
    {
        if (value.HasValue)
            writer.WriteStringValue(value.Value.ToString("yyyy-MM-ddTHH:mm:ss.fff"));
        else
            writer.WriteNullValue();
    }
}
