/*
 * On startup, sets the language to Chinese or Japanese when the OS locale matches, and to English
 * for every other locale including German. It does this only when no options exist yet; otherwise
 * the stored options are saved back as they are.
 */
using CardStuff.Utils;
using Godot;
using Core.Utils;

namespace CardStuff.Utils
{
  /// <summary>
  ///   If the config files don't exist, create them
  /// </summary>
  public class InitConfigAutoloader : Node
  {
    /// <inheritdoc />
    public override void _Ready()
    {
      if (!OptionsService.AreOptionsSet())
      {
        var systemLanguage = "en";
        var locale = OS.GetLocaleLanguage();
        if (locale == "zh")
        {
          systemLanguage = locale;
        }
        else if (locale == "ja")
        {
          systemLanguage = locale;
        }
        else if (locale == "de")
        {
          systemLanguage = "en";
        }
        OptionsService.Set(OptionsService.GetOrDefault()
          .SetLanguage(systemLanguage));
      }
      else
      {
        // Options that already exist are read and written back without any language change.
        OptionsService.Set(OptionsService.GetOrDefault());
      }
    }
  }
}
