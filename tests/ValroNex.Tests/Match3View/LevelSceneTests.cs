using UnityEngine.SceneManagement;
using ValroNex.Match3;
using ValroNex.Match3.View;
using Xunit;

namespace ValroNex.Tests.Match3View
{
    public class LevelSceneTests
    {
        [Fact]
        public void LevelWindowPlayLoadsTheMatchSceneAndShowsTheBoard()
        {
            using (var world = new Match3World())
            {
                var game = world.Play(world.OpenLevelWindow());
                var view = Match3World.Find<ViewController>();
                Assert.True(view.AllAnimationsFinished);
            }
        }
    }
}
