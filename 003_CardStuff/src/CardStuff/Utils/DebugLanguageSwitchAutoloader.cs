/*
 * In debug builds, releasing the L key toggles the stored language option between "en" and "ja"
 * and saves it through OptionsService.
 */
using Godot;



namespace CardStuff.Utils
{

	public class DebugLanguageSwitchAutoloader : Node
	{
		public override void _Input(InputEvent @event)
		{
			if (OS.IsDebugBuild())
			{
				// Reacting only on release fires once per press, not on key repeat.
				if (@event is InputEventKey keyEvent && !keyEvent.Pressed && keyEvent.Scancode == (uint)KeyList.L)
				{
					var options = OptionsService.GetOrDefault();
					var lang = options.Language;
					// Any language other than "en" switches to "en".
					if (lang == "en")
					{
						lang = "ja";
					}
					else
					{
						lang = "en";
					}
					OptionsService.Set(options.SetLanguage(lang));
				}
			}
		}
	}
}
