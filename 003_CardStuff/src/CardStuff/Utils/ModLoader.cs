using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Reflection;
using Core.Utils;
using Godot;

namespace CardStuff.Utils
{
	public static class ModLoader
	{
		/// <summary>
		/// Each call to Load appends to this list; nothing clears it.
		/// </summary>
		public static readonly List<ModInfo> LoadedMods = new List<ModInfo>();

		public static void Load(Node node)
		{
			Godot.Directory modsDir = new Godot.Directory();

			if (modsDir.DirExists("user://mods"))
			{
				List<string> modFilenames = new List<string>();

				try
				{
					if (modsDir.Open("user://mods") == Error.Ok)
					{
						modsDir.ListDirBegin(false, false);
						string fileName = modsDir.GetNext();
						// GetNext returns an empty string once the listing is exhausted, which
						// ends the loop.
						while (fileName != "")
						{
							if (!modsDir.CurrentIsDir() && fileName.EndsWith(".dll"))
							{
								// Only the name without extension is kept; the .dll and .pck paths
								// are rebuilt from it below.
								var modName = global::System.IO.Path.GetFileNameWithoutExtension(fileName);
								modFilenames.Add(modName);
							}

							fileName = modsDir.GetNext();
						}
					}
				}
				catch (Exception e)
				{
					O11YHelper.Notify(node, e);
				}
				
				
				ModRegister register = new ModRegister();
				
				foreach (var modName in modFilenames)
				{
					try
					{
						var types = Assembly.LoadFile(ProjectSettings.GlobalizePath($"user://mods/{modName}.dll")).GetTypes();

						// Only the first matching type is used; an assembly with no IModMain type
						// is skipped without error.
						var modMainType = types.Where(t => typeof(IModMain).IsAssignableFrom(t)).FirstOrDefault();

						if (modMainType != null)
						{
							var modMain = (IModMain)Activator.CreateInstance(modMainType);
					
							modMain.Register(register);
					
							LoadedMods.Add(new ModInfo(modName, modMain.Version));
					
							// The resource pack is loaded only after Register has returned, so a
							// mod whose registration throws gets no pack and no LoadedMods entry.
							ProjectSettings.LoadResourcePack($"user://mods/{modName}.pck");
						}
					}
					catch (Exception)
					{
					}
				
				}
			}
		}
	}
}
