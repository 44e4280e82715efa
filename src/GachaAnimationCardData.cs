/*
 * Holds the sprites, rarity and effect level for one animated gacha card.
 */
using UnityEngine;

public class GachaAnimationCardData  {
	public int				effectLevel;
	public Sprite			frontSprite;
	public Sprite			backSprite;
	public int				rarity;
}
