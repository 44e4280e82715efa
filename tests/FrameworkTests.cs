using UnityEngine;
using UnityEngine.UI;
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

	[Fact]
	public void DialogManagerOpensANormalDialogAndClosesItWithItsCallback()
	{
		NormalDialogPrefab();

		bool closed = false;
		NormalDialog dialog = SingletonMonoBehaviour<DialogManager>.Instance.Normal(Make("Canvas"), "hello", () => closed = true);
		Assert.Equal("hello", dialog.transform.Find("Window/Message").GetComponent<Text>().text);
		EngineLoop.RunFor(0.3f);
		Assert.Equal(Vector3.one, dialog.transform.Find("Window").localScale);

		dialog.transform.Find("Window/Close").GetComponent<Button>().onClick.Invoke();
		Assert.False(closed);
		Until(() => closed, 3f);
		Assert.True(dialog == null);
	}

	[Fact]
	public void ImageNumberShowsEachPlaceWithItsDigitSprite()
	{
		Make("Number/Digit", typeof(Image));
		ImageNumber number = GameObject.Find("Number").AddComponent<ImageNumber>();
		for (int i = 0; i < 10; i++)
		{
			number.numSprite[i] = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
		}
		number.Setvalue(205);
		number.Setvalue(7);

		Assert.Equal(3, number.GetComponentsInChildren<Image>(true).Length);
		Image place = Assert.Single(number.GetComponentsInChildren<Image>());
		Assert.Equal(7, number.GetNumber());
		Assert.Same(number.numSprite[7], place.sprite);
	}

	[Fact]
	public void TextDrumRollCountsToItsEndValueOverTheFrames()
	{
		TextDrumRoll roll = Make("Exp", typeof(Text)).AddComponent<TextDrumRoll>();
		roll.m_strHead = "Next ";
		roll.SetAnime(0.5f, 0.1f, 0, 100);
		EngineLoop.RunFrame();
		Assert.Equal("Next 0", roll.GetComponent<Text>().text);
		Until(() => roll.GetComponent<Text>().text == "Next 100", 3f);
	}
}
