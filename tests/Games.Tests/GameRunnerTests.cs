using _Core;
using _Game;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Games.Tests
{
    public class GameRunnerTests
    {
        [Fact]
        public void StartOnTheVirtualPadOpensChristmasCarnageMenu()
        {
            using (GameRunner run = new GameRunner(new ChristmasCarnageMain()))
            {
                Assert.True(GamePad.GetState(PlayerIndex.One).IsConnected);
                Assert.Equal(ScreenType.LOGO, run.ActiveScreen.Type());
                run.PressButton(Buttons.A);
                Assert.Equal(ScreenType.SCREEN_TYPE_FRONT_END, run.ActiveScreen.Type());
                Assert.Null(GameRunner.Field(run.ActiveScreen, "menu"));
                run.PressButton(Buttons.Start);
                Assert.NotNull(GameRunner.Field(run.ActiveScreen, "menu"));
            }
        }

        [Fact]
        public void EnterKeySkipsTheCompanyLogo()
        {
            using (GameRunner run = new GameRunner(new ChristmasCarnageMain()))
            {
                run.Step();
                Assert.Equal(ScreenType.LOGO, run.ActiveScreen.Type());
                run.PressKey(Keys.Enter);
                Assert.Equal(ScreenType.SCREEN_TYPE_FRONT_END, run.ActiveScreen.Type());
            }
        }
    }
}
