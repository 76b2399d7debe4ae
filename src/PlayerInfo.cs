/*
 * Holds one signed-in player's state for a round (score, chosen answer, timing and placing) and
 * owns that player's Avatar, whose clips it switches as answers are judged.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace HolidayTrivia
{
    public class PlayerInfo
    {
        public PlayerIndex playerIndex;
        public int score;
        public bool answerSelected;
        public Buttons guessedButton;
        public float timeGuessed;
        public SignedInGamer signedInGamer;
        public Avatar avatar;
        public int place;

        public PlayerInfo(SignedInGamer gamer)
        {
            playerIndex = gamer.PlayerIndex;
            ResetScore();
            answerSelected = false;
            guessedButton = Buttons.A;
            timeGuessed = 0.0f;

            signedInGamer = gamer;
            avatar = new Avatar();

            avatar.Initialize(gamer);

            place = 0;
        }

        public void CorrectAnswer()
        {
            // The bonus grows with timeGuessed: 0.5 gives 100 + 50 = 150 points, and the fraction
            // is truncated.
            score += 100 + (int)(100.0f * timeGuessed);

            timeGuessed = 0.0f;
            avatar.WinAnimation();
        }

        public void IncorrectAnswer()
        {
            // Only clamps a negative score to zero; no points are taken here.
            if (score < 0) { score = 0; }
            avatar.FailAnimation();
        }

        public void NoAnswer()
        {
            avatar.FailAnimation();
        }

        public void ResetScore()
        {
            score = 0;
        }
    }
}
