/*
 * Shows end-of-round standings: players are ranked by score, then each player's avatar, present,
 * gamertag and score rise together to a height set by their place. OnEnter assigns places and
 * resets a state machine that Update advances through INTRO, ANIMATE, WAIT_FOR_USER and RETURN on
 * a shared countdown timer. Update also returns the screen that should run next. Draw reads the
 * same state and timer through GetVerticalHeight, so motion on screen follows the timer frame by
 * frame. In trial mode a purchase overlay takes the WAIT_FOR_USER input until it is dismissed.
 * Player data, input, content and snowflakes all come from HolidayGame.Instance.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace HolidayTrivia.Screens
{
    class ResultsScreen : BaseScreen
    {
        enum ResultsState
        {
            INTRO,
            ANIMATE,
            WAIT_FOR_USER,
            RETURN
        }

        /// <summary>
        /// Lengths are in milliseconds, because Update subtracts ElapsedGameTime.Milliseconds from
        /// the timer.
        /// </summary>
        const float INTRO_TIMER_LENGTH = 2000;
        const float ANIMATE_TIMER_LENGTH = 3000;
        const float RETURN_TIMER_LENGTH = 3000;

        /// <summary>
        /// Left X pixel of each of the four screen slots, 284 apart; a slot is chosen by index in
        /// the players list, not by place.
        /// </summary>
        int player1BeginX = 144;
        int player2BeginX = 428;
        int player3BeginX = 712;
        int player4BeginX = 996;

        /// <summary>
        /// Y offsets in pixels added to every element of a player's column; negative values move it
        /// up, so first place rises highest, and fourthPlaceHeight keeps its default of zero,
        /// leaving fourth place at the base line.
        /// </summary>
        int firstPlaceHeight = -225;
        int secondPlaceHeight = -150;
        int thirdPlaceHeight = -75;
        int fourthPlaceHeight;

        /// <summary>
        /// One countdown is reused by INTRO, ANIMATE and RETURN; each state reloads it before it
        /// starts counting.
        /// </summary>
        float timer = INTRO_TIMER_LENGTH;
        ResultsState currentResultsState;
        /// <summary>
        /// While true, A/Start and Y in WAIT_FOR_USER go to the purchase overlay instead of
        /// starting RETURN or going back to the main menu.
        /// </summary>
        bool displayPurchaseScreen;
        bool purchaseScreenAPressed;

        public ResultsScreen() { }

        public override void Initialize()
        {
            // Execute when HolidayGame first creates Screen objects
        }

        /// <summary>
        /// Sorts a copy so the shared players list keeps its order, which Draw uses for slot
        /// positions; the PlayerInfo objects are shared, so the places written here are the ones
        /// Update and Draw read.
        /// </summary>
        public override void OnEnter()
        {
            List<PlayerInfo> tempPlayerInfo = new List<PlayerInfo>();
            foreach (PlayerInfo player in HolidayGame.Instance.players)
            {
                tempPlayerInfo.Add(player);
            }
            tempPlayerInfo.Sort(SortPlayers);

            // Tied scores share a place and the next score takes the following number, so scores
            // 50, 50, 30, 10 give places 1, 1, 2, 3: at i = 0 the tie drops counter to 0 before it
            // is raised back to 1.
            int counter = 1;
            for (int i = 0; i < tempPlayerInfo.Count; i++)
            {
                tempPlayerInfo[i].place = counter;
                if (i + 1 < tempPlayerInfo.Count)
                {
                    if (tempPlayerInfo[i].score == tempPlayerInfo[i + 1].score)
                    {
                        counter--;
                    }
                }
                counter++;
            }
            currentResultsState = ResultsState.INTRO;
            timer = INTRO_TIMER_LENGTH;
            // In trial mode the overlay is shown from the very start of the screen.
            displayPurchaseScreen = Guide.IsTrialMode;
        }

        /// <summary>
        /// Returning Screens.ResultsScreen keeps this screen active; any other value names the
        /// screen to switch to.
        /// </summary>
        public override Screens Update(GameTime gameTime)
        {
            switch (currentResultsState)
            {
                case ResultsState.INTRO:
                    timer -= gameTime.ElapsedGameTime.Milliseconds;
                    if (timer <= 0)
                    {
                        // ANIMATE starts with a full timer, and GetVerticalHeight grows each
                        // column from zero to its full height as the timer runs down.
                        timer = ANIMATE_TIMER_LENGTH;
                        currentResultsState = ResultsState.ANIMATE;
                    }
                    break;
                case ResultsState.ANIMATE:
                    timer -= gameTime.ElapsedGameTime.Milliseconds;
                    if (timer <= 0)
                    {
                        // The win and fail animations start once, on the frame the rise ends.
                        currentResultsState = ResultsState.WAIT_FOR_USER;
                        foreach (PlayerInfo player in HolidayGame.Instance.players)
                        {
                            if (player.place == 1)
                            {
                                player.avatar.WinAnimation();
                            }
                            else if (player.place == HolidayGame.Instance.players.Count)
                            {
                                player.avatar.FailAnimation();
                            }
                        }
                    }
                    break;
                case ResultsState.WAIT_FOR_USER:
                    if (!displayPurchaseScreen)
                    {
                        // A or Start begins RETURN, which lowers the columns before GameScreen is
                        // returned.
                        if (CheckForA())
                        {
                            timer = RETURN_TIMER_LENGTH;
                            currentResultsState = ResultsState.RETURN;
                        }
                        // B is checked even after A on the same frame; if both are pressed, the
                        // main menu wins because this return happens at once.
                        if (CheckForB())
                        {
                            return Screens.MainMenuScreen;
                        }
                    }
                    else
                    {
                        // A or Start closes the overlay; otherwise IsTrialMode is read again each
                        // frame, so the overlay closes once the game is no longer in trial mode.
                        if (CheckForA())
                        {
                            displayPurchaseScreen = false;
                        }
                        else
                        {
                            displayPurchaseScreen = Guide.IsTrialMode;
                        }
                        CheckForYBuy();
                    }
                    break;
                case ResultsState.RETURN:
                    timer -= gameTime.ElapsedGameTime.Milliseconds;
                    if (timer <= 0)
                    {
                        return Screens.GameScreen;
                    }
                    break;
            }

            // Avatars are updated every frame, except on frames where one of the earlier returns
            // leaves Update first.
            foreach (PlayerInfo player in HolidayGame.Instance.players)
            {
                player.avatar.Update(gameTime);
            }

            return Screens.ResultsScreen;
        }

        /// <summary>
        /// Avatar Draw calls run before any sprite batch; the background, then the snowflakes, then
        /// the columns and overlay are drawn in that order, so later items cover earlier ones.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            foreach (PlayerInfo player in HolidayGame.Instance.players)
            {
                player.avatar.Draw();
            }

            // The batch is split so the snowflakes are drawn between the background and the
            // players.
            spriteBatch.Begin();

            spriteBatch.Draw(HolidayGame.Instance.Content.Load<Texture2D>("Textures/bg"), new Rectangle(0, 0, 1280, 720), Color.White);
            
            spriteBatch.End();

            HolidayGame.Instance.snowflakes.Draw();
                
            spriteBatch.Begin();

            if (currentResultsState == ResultsState.WAIT_FOR_USER)
                spriteBatch.Draw(HolidayGame.Instance.Content.Load<Texture2D>("Textures/retryOrQuitText"), new Rectangle(315, 100, 650, 65), Color.White);

            // Only the first four players have slots; any further players are not drawn.
            if (HolidayGame.Instance.players.Count>0)
            {
                PlayerInfo tempPlayer = HolidayGame.Instance.players[0];
                // The avatar sits at Y 385, the present at 550, the gamertag at 608 and the score
                // at 630, all shifted by the same height so the column moves as one; the avatar is
                // scaled to 1/2.2 of its texture size.
                spriteBatch.Draw(tempPlayer.avatar.avatarTexture, new Rectangle(player1BeginX, 385 + GetVerticalHeight(tempPlayer), (int)(tempPlayer.avatar.avatarTexture.Width / 2.2f), (int)(tempPlayer.avatar.avatarTexture.Height / 2.2f)), Color.White);
                // The present is 768 pixels tall, reaching below the 720-pixel screen, so raising
                // it by up to 225 pixels still leaves no gap under it.
                spriteBatch.Draw(HolidayGame.Instance.Content.Load<Texture2D>("Textures/present1"), new Rectangle(player1BeginX, 550 + GetVerticalHeight(tempPlayer), 140, 768), Color.White);
                spriteBatch.DrawString(gamertagFont, GameScreen.MakeGamertagFit(tempPlayer.signedInGamer.Gamertag), new Vector2(player1BeginX+25, 608 + GetVerticalHeight(tempPlayer)), Color.Black);
                spriteBatch.DrawString(defaultFont, tempPlayer.score.ToString(), new Vector2(player1BeginX+25, 630 + GetVerticalHeight(tempPlayer)), Color.Black);
            }
            if (HolidayGame.Instance.players.Count>1)
            {
                PlayerInfo tempPlayer = HolidayGame.Instance.players[1];
                spriteBatch.Draw(tempPlayer.avatar.avatarTexture, new Rectangle(player2BeginX, 385 + GetVerticalHeight(tempPlayer), (int)(tempPlayer.avatar.avatarTexture.Width / 2.2f), (int)(tempPlayer.avatar.avatarTexture.Height / 2.2f)), Color.White);
                spriteBatch.Draw(HolidayGame.Instance.Content.Load<Texture2D>("Textures/present2"), new Rectangle(player2BeginX, 550 + GetVerticalHeight(tempPlayer), 140, 768), Color.White);
                spriteBatch.DrawString(gamertagFont, GameScreen.MakeGamertagFit(tempPlayer.signedInGamer.Gamertag), new Vector2(player2BeginX+25, 608 + GetVerticalHeight(tempPlayer)), Color.Black);
                spriteBatch.DrawString(defaultFont, tempPlayer.score.ToString(), new Vector2(player2BeginX+25, 630 + GetVerticalHeight(tempPlayer)), Color.Black);
            }
            if (HolidayGame.Instance.players.Count>2)
            {
                PlayerInfo tempPlayer = HolidayGame.Instance.players[2];
                spriteBatch.Draw(tempPlayer.avatar.avatarTexture, new Rectangle(player3BeginX, 385 + GetVerticalHeight(tempPlayer), (int)(tempPlayer.avatar.avatarTexture.Width / 2.2f), (int)(tempPlayer.avatar.avatarTexture.Height / 2.2f)), Color.White);
                spriteBatch.Draw(HolidayGame.Instance.Content.Load<Texture2D>("Textures/present3"), new Rectangle(player3BeginX, 550 + GetVerticalHeight(tempPlayer), 140, 768), Color.White);
                spriteBatch.DrawString(gamertagFont, GameScreen.MakeGamertagFit(tempPlayer.signedInGamer.Gamertag), new Vector2(player3BeginX+25, 608 + GetVerticalHeight(tempPlayer)), Color.Black);
                spriteBatch.DrawString(defaultFont, tempPlayer.score.ToString(), new Vector2(player3BeginX+25, 630 + GetVerticalHeight(tempPlayer)), Color.Black);
            }
            if (HolidayGame.Instance.players.Count>3)
            {
                PlayerInfo tempPlayer = HolidayGame.Instance.players[3];
                spriteBatch.Draw(tempPlayer.avatar.avatarTexture, new Rectangle(player4BeginX, 385 + GetVerticalHeight(tempPlayer), (int)(tempPlayer.avatar.avatarTexture.Width / 2.2f), (int)(tempPlayer.avatar.avatarTexture.Height / 2.2f)), Color.White);
                spriteBatch.Draw(HolidayGame.Instance.Content.Load<Texture2D>("Textures/present4"), new Rectangle(player4BeginX, 550 + GetVerticalHeight(tempPlayer), 140, 768), Color.White);
                spriteBatch.DrawString(gamertagFont, GameScreen.MakeGamertagFit(tempPlayer.signedInGamer.Gamertag), new Vector2(player4BeginX+25, 608 + GetVerticalHeight(tempPlayer)), Color.Black);
                spriteBatch.DrawString(defaultFont, tempPlayer.score.ToString(), new Vector2(player4BeginX+25, 630 + GetVerticalHeight(tempPlayer)), Color.Black);
            }

            // The overlay is drawn last so it covers every column; its button art appears only
            // once WAIT_FOR_USER is reached.
            if (displayPurchaseScreen)
            {
                spriteBatch.Draw(HolidayGame.Instance.Content.Load<Texture2D>("Textures/transparentOverlay"), new Rectangle(0, 0, 1280, 720), Color.White);
                spriteBatch.Draw(HolidayGame.Instance.Content.Load<Texture2D>("Textures/postGameSell"), new Rectangle(340, 160, 600, 400), Color.White);
                if (currentResultsState == ResultsState.WAIT_FOR_USER)
                {
                    spriteBatch.Draw(HolidayGame.Instance.Content.Load<Texture2D>("Textures/postGameSellButtons"), new Rectangle(340, 160, 600, 400), Color.White);
                }
            }

            spriteBatch.End();
        }

        public override void OnExit()
        {
            // Execute when the game leaves this Screen
        }

        /// <summary>
        /// Orders players by descending score; tied players compare equal, and since they get the
        /// same place their order does not change the result.
        /// </summary>
        int SortPlayers(PlayerInfo a, PlayerInfo b)
        {
            if (a.score < b.score)
            {
                return 1;
            }
            else if (a.score == b.score)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Returns true as soon as any listed player's controller reports A or Start through
        /// inputHelper.IsButtonTriggered.
        /// </summary>
        bool CheckForA()
        {
            for (int i = 0; i < HolidayGame.Instance.players.Count; i++)
            {
                if (HolidayGame.Instance.inputHelper.IsButtonTriggered(HolidayGame.Instance.players[i].playerIndex, Buttons.A)
                    || HolidayGame.Instance.inputHelper.IsButtonTriggered(HolidayGame.Instance.players[i].playerIndex, Buttons.Start))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Same scan as CheckForA, for B or Back.
        /// </summary>
        bool CheckForB()
        {
            for (int i = 0; i < HolidayGame.Instance.players.Count; i++)
            {
                if (HolidayGame.Instance.inputHelper.IsButtonTriggered(HolidayGame.Instance.players[i].playerIndex, Buttons.B)
                    || HolidayGame.Instance.inputHelper.IsButtonTriggered(HolidayGame.Instance.players[i].playerIndex, Buttons.Back))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Every player is checked, and the marketplace opens only for a player whose gamer has the
        /// AllowPurchaseContent privilege.
        /// </summary>
        void CheckForYBuy()
        {
            for (int i = 0; i < HolidayGame.Instance.players.Count; i++)
            {
                if (HolidayGame.Instance.inputHelper.IsButtonTriggered(HolidayGame.Instance.players[i].playerIndex, Buttons.Y))
                {
                    if (HolidayGame.Instance.players[i].signedInGamer.Privileges.AllowPurchaseContent)
                    {
                        Guide.ShowMarketplace(HolidayGame.Instance.players[i].playerIndex);
                    }
                }
            }
        }
        /// <summary>
        /// Returns the Y offset for a player's column: zero during INTRO, a fraction of the place
        /// height during ANIMATE and RETURN, and the full height in WAIT_FOR_USER; a place outside
        /// 1 to 4 gives zero.
        /// </summary>
        int GetVerticalHeight(PlayerInfo player)
        {
            if (currentResultsState == ResultsState.INTRO)
            {
                return 0;
            }

            int height = 0;
            if (player.place == 1)
            {
                height = firstPlaceHeight;
            }
            else if (player.place == 2)
            {
                height = secondPlaceHeight;
            }
            else if (player.place == 3)
            {
                height = thirdPlaceHeight;
            }
            else if (player.place == 4)
            {
                height = fourthPlaceHeight;
            }

            if (currentResultsState == ResultsState.ANIMATE)
            {
                // Rises linearly: for second place (-150) with 1500 ms left, (3000 - 1500) / 3000
                // * -150 = -75.
                return (int)(((ANIMATE_TIMER_LENGTH - timer) / ANIMATE_TIMER_LENGTH) * height);
            }
            if (currentResultsState == ResultsState.RETURN)
            {
                // Falls linearly back to zero: with 750 ms left, 750 / 3000 * -150 = -37.5, which
                // the int cast truncates to -37.
                return (int)((timer / RETURN_TIMER_LENGTH) * height);
            }
            return height;
        }
    }
}
