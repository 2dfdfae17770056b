using System.IO;
using ColonyDefense;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace ColonyDefense.Tests
{
    public class StartupTests
    {
        [Fact]
        public void LaunchReachesLogoThenMainMenu()
        {
            GameDriver d = new GameDriver();
            d.ToMainMenu();
            Assert.Equal(Game1.GameState.Running, d.Game.gameState);
        }
    }
}
