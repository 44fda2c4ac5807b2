using UnityEngine;
using Xunit;

// The LoginMenu scene's ways in, each ending in MainMenu with the player's profile.
public class LoginTests
{
    [Fact]
    public void PortalLoginReachesMainMenuWithNickAndScore()
    {
        using var play = new Play();
        Accounts.Add(WebApi.NewAccount("alice", "secret1", false));

        play.Login("alice", "secret1");

        play.WaitUntil(() => play.Find<MainMenu>().scoreText.text == "1000");
        Assert.Equal("alice", play.Find<MainMenu>().usernameText.text);
    }
}
