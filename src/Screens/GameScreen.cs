/*
 * Runs one round of trivia: each question shows four answers labelled with controller buttons,
 * players answer until a countdown ends or everyone has answered, and then the correct answer is
 * highlighted for a short pause. Update drives a two-state machine, QUESTION then ANSWER, and both
 * states count down one shared timer field in milliseconds. OnEnter resets the scores and loads
 * the first question. NextQuestion, CheckForAnswers and ScoreAnswers all read and write the answer
 * fields on each PlayerInfo. After the tenth question's reveal, Update returns ResultsScreen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace HolidayTrivia.Screens
{
    public class GameScreen : BaseScreen
    {
        enum GameState
        {
            QUESTION,
            ANSWER
        }

        const float QUESTION_TIMER_LENGTH = 10000;
        const float ANSWER_TIMER_LENGTH = 3000;
        const int QUESTIONS_PER_ROUND = 10;
        const float GAMERTAG_MAX_WIDTH = 90;

        /// <summary>
        /// Position i pairs a button with currentQuestion.answers[i] when drawing and when reading
        /// input, so this order is also the on-screen order.
        /// </summary>
        static readonly Buttons[] answerButtons = { Buttons.A, Buttons.B, Buttons.X, Buttons.Y };
        /// <summary>
        /// Left edge of each player's column, indexed by list position, so Draw handles at most
        /// four players.
        /// </summary>
        static readonly int[] playerBeginX = { 144, 428, 712, 996 };

        float timer = QUESTION_TIMER_LENGTH;
        GameState currentGameState;
        internal QuestionDetails currentQuestion;
        int questionNumber;

        public GameScreen() { }

        public override void Initialize()
        {
            base.Initialize();
        }

        public override void OnEnter()
        {
            foreach (PlayerInfo player in HolidayGame.Instance.players)
            {
                player.ResetScore();
            }
            questionNumber = 0;
            NextQuestion();
        }

        public override Screens Update(GameTime gameTime)
        {
            switch (currentGameState)
            {
                case GameState.QUESTION:
                    timer -= gameTime.ElapsedGameTime.Milliseconds;
                    CheckForAnswers();
                    // TrueForAll returns true for an empty list, so with no players a question
                    // ends on its first frame.
                    if (timer <= 0 || HolidayGame.Instance.players.TrueForAll(player => player.answerSelected))
                    {
                        ScoreAnswers();
                        // The state changes in the same step, so ScoreAnswers runs exactly once
                        // per question.
                        timer = ANSWER_TIMER_LENGTH;
                        currentGameState = GameState.ANSWER;
                    }
                    break;
                case GameState.ANSWER:
                    timer -= gameTime.ElapsedGameTime.Milliseconds;
                    if (timer <= 0)
                    {
                        // NextQuestion increments questionNumber, so after the tenth question's
                        // reveal it equals 10 and the round ends instead of loading an eleventh.
                        if (questionNumber == QUESTIONS_PER_ROUND)
                        {
                            return Screens.ResultsScreen;
                        }
                        NextQuestion();
                    }
                    break;
            }

            foreach (PlayerInfo player in HolidayGame.Instance.players)
            {
                player.avatar.Update(gameTime);
            }

            return Screens.GameScreen;
        }

        public override void Draw(GameTime gameTime)
        {
            foreach (PlayerInfo player in HolidayGame.Instance.players)
            {
                player.avatar.Draw();
            }

            spriteBatch.Begin();
            spriteBatch.Draw(HolidayGame.Instance.Content.Load<Texture2D>("Textures/bg"), new Rectangle(0, 0, 1280, 720), Color.White);
            spriteBatch.End();

            // Drawn between the two sprite batches, so snowflakes layer above the background and
            // below the text and players.
            HolidayGame.Instance.snowflakes.Draw();

            spriteBatch.Begin();

            spriteBatch.DrawString(defaultFont, currentQuestion.Question, new Vector2(100, 60), Color.White);
            for (int i = 0; i < 4; i++)
            {
                Color answerColor = Color.White;
                if (currentGameState == GameState.ANSWER)
                {
                    answerColor = currentQuestion.IsCorrectAnswer(answerButtons[i]) ? Color.Gold : Color.Gray;
                }
                spriteBatch.DrawString(defaultFont, answerButtons[i] + ": " + currentQuestion.answers[i], new Vector2(160, 140 + 50 * i), answerColor);
            }
            if (currentGameState == GameState.QUESTION)
            {
                // Whole seconds rounded up: 9,200 ms shows 10 and 200 ms shows 1. Max keeps an
                // overshoot past zero from producing a negative value.
                spriteBatch.DrawString(defaultFont, Math.Ceiling(Math.Max(timer, 0) / 1000).ToString(), new Vector2(1150, 60), Color.White);
            }

            for (int i = 0; i < HolidayGame.Instance.players.Count; i++)
            {
                PlayerInfo tempPlayer = HolidayGame.Instance.players[i];
                spriteBatch.Draw(tempPlayer.avatar.avatarTexture, new Rectangle(playerBeginX[i], 385, (int)(tempPlayer.avatar.avatarTexture.Width / 2.2f), (int)(tempPlayer.avatar.avatarTexture.Height / 2.2f)), Color.White);
                spriteBatch.Draw(HolidayGame.Instance.Content.Load<Texture2D>("Textures/present" + (i + 1)), new Rectangle(playerBeginX[i], 550, 140, 768), Color.White);
                spriteBatch.DrawString(gamertagFont, MakeGamertagFit(tempPlayer.signedInGamer.Gamertag), new Vector2(playerBeginX[i] + 25, 608), Color.Black);
                spriteBatch.DrawString(defaultFont, tempPlayer.score.ToString(), new Vector2(playerBeginX[i] + 25, 630), Color.Black);
            }

            spriteBatch.End();
        }

        /// <summary>
        /// If the tag fits within 90 pixels it is returned unchanged. Otherwise characters are
        /// dropped from the end until the tag plus "..." fits. If nothing fits, "..." alone is
        /// returned even when it is wider.
        /// </summary>
        public static string MakeGamertagFit(string gamertag)
        {
            if (gamertagFont.MeasureString(gamertag).X <= GAMERTAG_MAX_WIDTH)
            {
                return gamertag;
            }
            while (gamertag.Length > 0 && gamertagFont.MeasureString(gamertag + "...").X > GAMERTAG_MAX_WIDTH)
            {
                gamertag = gamertag.Substring(0, gamertag.Length - 1);
            }
            return gamertag + "...";
        }

        void NextQuestion()
        {
            questionNumber++;
            currentQuestion = HolidayGame.Instance.questions.GetNextQuestion();
            currentQuestion.Randomize();
            foreach (PlayerInfo player in HolidayGame.Instance.players)
            {
                // Clearing the flags lets CheckForAnswers accept input again and keeps the
                // previous answers out of the next score.
                player.answerSelected = false;
            }
            timer = QUESTION_TIMER_LENGTH;
            currentGameState = GameState.QUESTION;
        }

        void CheckForAnswers()
        {
            foreach (PlayerInfo player in HolidayGame.Instance.players)
            {
                // The loop stops once answerSelected is set, so if several buttons trigger in one
                // frame the first in A, B, X, Y order wins. Later presses are ignored until
                // NextQuestion.
                for (int i = 0; i < 4 && !player.answerSelected; i++)
                {
                    if (HolidayGame.Instance.inputHelper.IsButtonTriggered(player.playerIndex, answerButtons[i]))
                    {
                        player.answerSelected = true;
                        player.guessedButton = answerButtons[i];
                        // Fraction of the countdown still left: an answer with 7,500 ms remaining
                        // stores 0.75.
                        player.timeGuessed = Math.Max(timer, 0) / QUESTION_TIMER_LENGTH;
                    }
                }
            }
        }

        /// <summary>
        /// Each player receives exactly one of the three outcomes per question, chosen from
        /// answerSelected and guessedButton.
        /// </summary>
        void ScoreAnswers()
        {
            foreach (PlayerInfo player in HolidayGame.Instance.players)
            {
                if (!player.answerSelected)
                {
                    player.NoAnswer();
                }
                else if (currentQuestion.IsCorrectAnswer(player.guessedButton))
                {
                    player.CorrectAnswer();
                }
                else
                {
                    player.IncorrectAnswer();
                }
            }
        }
    }
}
