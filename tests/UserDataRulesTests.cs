/*
 * Checks the car user-data component across restarts that keep the same data folder: only the
 * first start counts as a new user, equal or higher scores are accepted, and the saved high score
 * survives a restart.
 */
using GarnoNo;
using Xunit;

public class UserDataRulesTests
{
    [Fact]
    public void OnlyTheFirstStartIsANewUser()
    {
        TestWorld.Fresh();
        Assert.True(TestWorld.Add<CarUserDataManager>().IsNewUser);
        TestWorld.Restart();
        Assert.False(TestWorld.Add<CarUserDataManager>().IsNewUser);
    }

    [Fact]
    public void HighScoreRisesOnEqualOrHigherScoresAndIsSaved()
    {
        TestWorld.Fresh();
        var data = TestWorld.Add<CarUserDataManager>();
        TestWorld.Frames(1);
        Assert.True(data.AddNewScore(7));
        // Equal scores still count: 7 after 7 returns true, while 6 below 7 returns false.
        Assert.True(data.AddNewScore(7));
        Assert.False(data.AddNewScore(6));

        // Restart keeps the folder, so the new component must load the saved 7 and be
        // RGUserDataManager.Instance.
        TestWorld.Restart();
        var again = TestWorld.Add<CarUserDataManager>();
        TestWorld.Frames(1);
        Assert.Equal(7f, again.HighScore);
        Assert.Same(again, RGUserDataManager.Instance);
    }
}
