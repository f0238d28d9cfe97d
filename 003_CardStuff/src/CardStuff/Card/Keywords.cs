using CardStuff.Utils;
using Godot;

namespace CardStuff.Card {
  public class KeywordData {
    public KeywordData(KeywordID id, string name, string description) {
      ID = id;
      Name = name;
      Description = description;
    }

    public KeywordID ID { get; }

    public string Name { get; }

    public string Description { get; }
  }

  public static class Keywords {
    public static KeywordData GetKeyword(KeywordID id, string lang) {
#pragma warning disable format
      // An unsupported language code gives null, so the lookup below returns null instead of
      // throwing.
      var keywords =
        lang == "de" ? KeywordsDE.Keywords :
        lang == "en" ? KeywordsEN.Keywords :
        lang == "zh" ? KeywordsCN.Keywords :
        lang == "ja" ? KeywordsJP.Keywords :
        null;
#pragma warning restore format

      return keywords != null && keywords.TryGetValue(id, out var keywordData) ? keywordData : null;
    }

    public static (string name, string description) GetKeyword(KeywordID id) {
      var lang = OptionsService.GetOrDefault().Language;
      var keywordData = GetKeyword(id, lang);
      if (keywordData == null) {
        if (OS.IsDebugBuild()) {
          keywordData = new KeywordData(id, "TODO", "TODO");
        } else {
          keywordData = GetKeyword(id, "en") ?? new KeywordData(id, "TODO", "TODO");
        }
      }

      // Coloring uses the requested language even when the text came from the English fallback.
      return (keywordData.Name, CardDescriptions.EnrichTextColors(keywordData.Description, lang));
    }
  }
}
