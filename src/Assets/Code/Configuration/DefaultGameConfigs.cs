using System.IO;
using System.Text.Json;

namespace Assets.Code.Configuration {
  /// <summary>
  /// The configurations the game starts with, read from the JSON that ships with it
  /// (DefaultGameConfigs.fkrs.json).
  /// </summary>
  public static class DefaultGameConfigs {
    public static readonly FKRsGameConfig fkrs = FKRsGameConfig.parser.parse("", json("DefaultGameConfigs.fkrs.json")).rightValue.get;

    static JsonElement json(string name) {
      using (var stream = typeof(DefaultGameConfigs).Assembly.GetManifestResourceStream(name))
      using (var reader = new StreamReader(stream))
        return JsonDocument.Parse(reader.ReadToEnd()).RootElement;
    }
  }
}
