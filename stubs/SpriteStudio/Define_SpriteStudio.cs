// Stand-in for SpriteStudio 5 Player's Define_SpriteStudio: the blend types, whose order gives
// the material table's slots (materialIndex * TERMINATOR + blend type).
public static class Define_SpriteStudio
{
	public enum BlendType
	{
		MIX = 0,
		ADD,
		SUB,
		MUL,

		TERMINATOR,
	}
}
