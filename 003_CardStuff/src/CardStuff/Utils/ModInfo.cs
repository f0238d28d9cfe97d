/*
 * Immutable record of one loaded mod's name and version string.
 */
using Godot;

namespace CardStuff.Utils
{
	public class ModInfo
	{
		public readonly string Name;
		public readonly string Version;

		public ModInfo(string name, string version)
		{
			Name = name;
			Version = version;
		}
	}
}
