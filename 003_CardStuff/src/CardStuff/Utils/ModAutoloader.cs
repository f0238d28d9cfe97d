/*
 * Godot node that starts mod loading once ready, only when the OS reports Windows.
 */
using Godot;

namespace CardStuff.Utils
{
	public class ModAutoloader : Node
	{
		public override void _Ready()
		{
			if (OS.GetName() == "Windows")
			{
				ModLoader.Load(this);
			}
		}
	}
}
