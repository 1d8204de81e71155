/*
 * Gem kinds: fifteen normal gems from zero, then Rock, special gems, and Bomb.
 */
using UnityEngine;

public enum GemType
{
	Unknown = -1,
	Gem0,
	Gem1,
	Gem2,
	Gem3,
	Gem4,
	Gem5,
	Gem6,
	Gem7,
	Gem8,
	Gem9,
	Gem10,
	Gem11,
	Gem12,
	Gem13,
	Gem14,
	LastNormalGem = Gem14,

	Rock = 100,

	Power = 200,
	SpecialGem = Power,
	Lazer,
	Hyper,
	
	Bomb = 255
};
