namespace Britevex.Analiza.App.Data.Config.Extensions;

public static class DictionaryExtensions
{
    /// <summary>
    /// Copies every entry of source into values; a key already present takes the source's value.
    /// </summary>
    public static void Merge(this Dictionary<string, string> values, Dictionary<string, string> source)
    {
        foreach (var item in source)
        {
            values[item.Key] = item.Value;
        }
    }
}
