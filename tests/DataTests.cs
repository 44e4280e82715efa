using Xunit;

public class DataTests : Play
{
	[Fact]
	public void SaveBattleLogSavesAndReloadsABattleByItsId()
	{
		SaveBattleLog save = SingletonMonoBehaviour<SaveBattleLog>.Instance;
		save.Load(7);
		save.SetLogWork(-1);
		SaveBattleLog.LogWork.AddDraw(3);
		save.WriteLogWork();
		save.Save();

		save.Load(8);
		Assert.False(save.CheckLog(0));
		save.Load(7);
		Assert.True(save.CheckLog(0));
		save.SetLogWork(0);
		Assert.Equal(3, SaveBattleLog.LogWork.GetDraw());
	}
}
