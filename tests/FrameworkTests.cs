/*
 * Checks that SpriteMng returns the same handle for a name loaded twice, and that
 * AllReleaseLevel(-1) frees the sprite loaded without a level while the RE_KEEP_LEVEL_CARD sprite
 * stays.
 */
using UnityEngine;
using Xunit;

public class FrameworkTests : Play
{
	[Fact]
	public void ResourcesMngReusesALoadedNameAndReleasesBySceneLevel()
	{
		SpriteMng sprites = SingletonMonoBehaviour<SpriteMng>.Instance;
		int scene = sprites.Load("Sprite/Test/A");
		Assert.Equal(scene, sprites.Load("Sprite/Test/A"));
		int kept = sprites.Load("Sprite/Test/B", GameDefine.RE_KEEP_LEVEL_CARD);
		Assert.NotEqual(scene, kept);
		Assert.NotNull(sprites.GetData("Sprite/Test/A"));

		sprites.AllReleaseLevel(-1);
		Assert.Null(sprites.GetData(scene));
		Assert.NotNull(sprites.GetData(kept));
	}
}
