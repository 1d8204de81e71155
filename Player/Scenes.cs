// The game's scenes, each built in code by one function, as the engine's scene files would hold them.
using UnityEngine;

public static partial class Scenes
{
	public static void Register()
	{
		Engine.RegisterScene("Frontend Scene", Frontend);
		Engine.RegisterScene("Fishing Scene", Fishing);
		Engine.RegisterScene("Boss Scene", BossComic);
		Engine.RegisterScene("Vanessa Scene", Vanessa);
		Engine.RegisterScene("Clawd Scene", Clawd);
		Engine.RegisterScene("Kilo Scene", Kilo);
		Engine.RegisterScene("McTusk Scene", McTusk);
		Engine.RegisterScene("Components", Components);
	}
}
