using Xunit;

public class StartTest : GameTest
{
	[Fact]
	public void WelcomePlayOpensTheNextLevelsStart()
	{
		Do("click DailyBonus/buttonClose");
		string screen = Do("screen");
		Assert.Contains("Welcome/tf_btnPlayVerical = \"Play\"", screen);
		screen = Do("click Welcome/btnPlayVerical");
		Assert.DoesNotContain("[Welcome/", screen);
		Assert.Contains("[LevelStart/", screen);
	}
}
