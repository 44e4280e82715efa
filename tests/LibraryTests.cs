using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LibraryTests : Play
{
	[Fact]
	public void FadeOutTweensTheMaskToBlackAndCallsBack()
	{
		Make("Canvas/FadeObject", typeof(Image));
		Fade fade = new GameObject("Scene").AddComponent<Fade>();
		bool called = false;
		fade.SetOnComp(() => called = true);
		fade.FadeOut(0.3f);

		Assert.True(fade.IsUpdate());
		Image mask = GameObject.Find("Canvas/FadeObject").GetComponent<Image>();
		Assert.Equal(0f, mask.color.a);
		Until(() => !fade.IsUpdate(), 3f);
		Assert.True(called);
		Assert.Equal(1f, mask.color.a, 3);
		Assert.True(fade.IsMask());
	}
}
