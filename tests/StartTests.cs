using DorraVan._Source.Game;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheCatchingScreenPausedUntilClicked()
        {
            Random.InitState(1);
            Scene.Load();
            Assert.Contains("Tutorial screen: BunnyCatching", Host.Look());
            Assert.Equal(0, Time.timeScale);
            Host.Execute("click");
            Assert.Equal(1, Time.timeScale);
        }
    }
}
