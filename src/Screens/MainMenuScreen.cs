/*
 * Runs the title screen: it draws the title art over the snowflakes, waits for a pad to press A or
 * Start, and then opens the sign-in guide. Once the guide closes, it builds a PlayerInfo for every
 * signed-in gamer and moves to GameScreen, or, if nobody signed in, stays here so that sign-in can
 * be tried again. Back on any pad exits the game, and in trial mode Y opens the marketplace.
 * signInDisplayed links the frame that opens the guide to a later frame that reads its result.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace HolidayTrivia.Screens
{
    public class MainMenuScreen : BaseScreen
    {
        /// <summary>
        /// Set when the sign-in guide has been opened. It is cleared in OnEnter and when nobody
        /// signed in, so that the guide can be opened again.
        /// </summary>
        private bool signInDisplayed;

        public MainMenuScreen() : base() { }

        public override void Initialize()
        {
        }

        public override void OnEnter()
        {
            signInDisplayed = false;
        }

        public override Screens Update(GameTime gameTime)
        {
            // Make sure the visual guide is closed
            if (!Guide.IsVisible)
            {
                CheckForBack();
            }

            // Show marketplace if box is in trial mode
            if (Guide.IsTrialMode)
            {
                CheckForYBuy();
            }

            // Check for lead player pressing A or ButtonStart
            int indexFromInput = GetLeaderPlayerIndex();

            // The guide is shown at most once while signInDisplayed stays set, and never while it
            // is already up. Passing 4 allows up to four sign-in panes, and false does not require
            // online profiles.
            if (indexFromInput >= 0 && !signInDisplayed && !Guide.IsVisible)
            {
                Guide.ShowSignIn(4, false);
                // Records which pad started the game.
                leaderPlayerIndex = (PlayerIndex)indexFromInput;
                signInDisplayed = true;
            }

            // Check for any player pressing the back button on the controller and quit
            for (int index = 0; index < 4; index++)
            {
                // Unlike CheckForBack, this checks all four pads, whether signed in or not, and
                // runs even while the guide is open.
                if (HolidayGame.Instance.inputHelper.IsButtonTriggered((PlayerIndex)index, Microsoft.Xna.Framework.Input.Buttons.Back))
                {
                    HolidayGame.Instance.Exit();
                }
            }

            if (signInDisplayed && !Guide.IsVisible)
            {
                // The list is rebuilt from scratch each time, so gamers who signed out are
                // dropped. Each new PlayerInfo also creates and initializes an avatar.
                HolidayGame.Instance.players.Clear();
                foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                {
                    HolidayGame.Instance.players.Add(new PlayerInfo(gamer));

                    // Use rich presence
                    if (Gamer.SignedInGamers.Count > 0)
                    {
                        gamer.Presence.PresenceMode = GamerPresenceMode.TimeAttack;
                    }
                    else
                    {
                        gamer.Presence.PresenceMode = GamerPresenceMode.AtMenu;
                    }
                }

                // With nobody signed in, the flag is cleared so that A or Start can reopen the
                // guide; otherwise the game starts.
                if (HolidayGame.Instance.players.Count == 0)
                {
                    signInDisplayed = false;
                }
                else
                {
                    return Screens.GameScreen;
                }
            }

            return Screens.MainMenuScreen;
        }

        public override void Draw(GameTime gameTime)
        {
            // The background is drawn in its own batch so that the snowflakes, which draw
            // themselves, land between it and the title art.
            spriteBatch.Begin();
            // ContentManager caches loaded assets, so loading every frame returns the same texture
            // after the first call.
            spriteBatch.Draw(HolidayGame.Instance.Content.Load<Texture2D>("Textures/bg"), new Vector2(0.0f, 0.0f), Color.White);
            spriteBatch.End();

            HolidayGame.Instance.snowflakes.Draw();

            spriteBatch.Begin();

            spriteBatch.Draw(HolidayGame.Instance.Content.Load<Texture2D>("Textures/title"), new Vector2(384.0f, -50.0f), Color.White);
            spriteBatch.Draw(HolidayGame.Instance.Content.Load<Texture2D>("Textures/aToStart"), new Vector2(485.0f, 470.0f), Color.White);
            spriteBatch.Draw(HolidayGame.Instance.Content.Load<Texture2D>("Textures/byTelletix"), new Vector2(750.0f, 335.0f), Color.White);

            // The buy prompt shows only in trial mode, which is also when CheckForYBuy runs.
            if (Guide.IsTrialMode)
            {
                spriteBatch.Draw(HolidayGame.Instance.Content.Load<Texture2D>("Textures/yToBuy"), new Vector2(402.0f, 380.0f), Color.White);
            }

            spriteBatch.End();
        }

        public override void OnExit()
        {
        }

        /// <summary>
        /// Returns the lowest pad index (0 to 3) that pressed A or Start this frame, or -1 if none
        /// did; the caller treats any non-negative value as the lead player.
        /// </summary>
        private int GetLeaderPlayerIndex()
        {
            // Let either player sign in to play
            for (int index = 0; index < 4; index++)
            {
                if (HolidayGame.Instance.inputHelper.IsButtonTriggered((PlayerIndex)index, Microsoft.Xna.Framework.Input.Buttons.A)
                 || HolidayGame.Instance.inputHelper.IsButtonTriggered((PlayerIndex)index, Microsoft.Xna.Framework.Input.Buttons.Start))
                {
                    return index;
                }
            }

            return -1;
        }

        /// <summary>
        /// Give players that are in trial mode an option
        /// to buy the full XBLA version. This is done
        /// when the player presses Y on the controller.
        /// </summary>
        private void CheckForYBuy()
        {
            // Only pads of signed-in gamers whose privileges allow purchases can open the
            // marketplace.
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                if
                (
                     HolidayGame.Instance.inputHelper.IsButtonTriggered(gamer.PlayerIndex, Microsoft.Xna.Framework.Input.Buttons.Y)
                  && gamer.Privileges.AllowPurchaseContent
                )
                {
                    Guide.ShowMarketplace(gamer.PlayerIndex);
                }
            }
        }

        /// <summary>
        /// Check for any player pressing the Back button on the controller and quit
        /// </summary>
        private void CheckForBack()
        {
            // Looks only at pads that belong to signed-in gamers.
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                if (HolidayGame.Instance.inputHelper.IsButtonTriggered(gamer.PlayerIndex, Microsoft.Xna.Framework.Input.Buttons.Back))
                {
                    HolidayGame.Instance.Exit();
                }
            }
        }
    }
}
