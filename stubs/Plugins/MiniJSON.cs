// Stand-in for the MiniJSON plug-in: JSON text through System.Text.Json.
using System.Text.Json;

public static class MiniJSON
{
    public static string jsonEncode(object json)
    {
        return JsonSerializer.Serialize(json);
    }
}
