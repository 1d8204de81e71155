// The game's scenes, each built in code by one function, as the engine's scene files would hold them.
using UnityEngine;

public static partial class Scenes
{
	public static void Register()
	{
		Engine.RegisterScene("Frontend Scene", Frontend);
		Engine.RegisterScene("Fishing Scene", Fishing);
	}
}
