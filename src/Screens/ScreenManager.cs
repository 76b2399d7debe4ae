/*
 * Holds one instance of each screen and runs whichever one is current, starting at MainMenuScreen.
 * Initialize must run before Update or Draw. Each Update asks the current screen which screen
 * should run next; on a change it calls OnExit on the old screen and OnEnter on the new one before
 * switching, so Draw in the same frame already shows the new screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace HolidayTrivia.Screens
{
    public class ScreenManager
    {
        private Dictionary<Screens, BaseScreen> screens =
                new Dictionary<Screens, BaseScreen>();
        private Screens currentScreen = Screens.MainMenuScreen;

        public ScreenManager()
        {
        }

        public void Initialize()
        {
            screens.Add(Screens.TeamLogoScreen, new TeamLogoScreen());
            screens.Add(Screens.MainMenuScreen, new MainMenuScreen());
            screens.Add(Screens.GameScreen, new GameScreen());
            screens.Add(Screens.ResultsScreen, new ResultsScreen());

            foreach (BaseScreen screen in screens.Values)
            {
                screen.Initialize();
            }
        }

        public void Update(GameTime gameTime)
        {
            // The returned value must be one of the keys added in Initialize, or the lookup
            // throws.
            Screens newScreen = screens[currentScreen].Update(gameTime);

            if (currentScreen != newScreen)
            {
                screens[currentScreen].OnExit();
                screens[newScreen].OnEnter();
            }
            currentScreen = newScreen;
        }

        public void Draw(GameTime gameTime)
        {
            screens[currentScreen].Draw(gameTime);
        }
    }
}
