using System.IO;
using UnityEngine;
using Xunit;

public class EngineTests : Play
{
	[Fact]
	public void SaveDataCtrolerSavesIntoANewFolderAndLoadsThroughEncrypt()
	{
		QualityWork quality = new QualityWork();
		quality.fpsType = true;
		SaveDataCtroler<QualityWork> save = new SaveDataCtroler<QualityWork>("Quality");
		Assert.Equal(SAVE_RET_CODE.SUCCESS, save.Save(quality));

		Assert.DoesNotContain("fpsType", File.ReadAllText(save.GetPathFile()));
		QualityWork loaded = new QualityWork();
		new SaveDataCtroler<QualityWork>("Quality").Load(ref loaded);
		Assert.True(loaded.fpsType);
	}
}
