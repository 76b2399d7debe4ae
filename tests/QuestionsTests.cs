/*
 * Checks the question deck loaded from Questions.xml: which questions are dealt in trial and in
 * full mode, and that shuffling the answers keeps the right one on the button that accepts it.
 */
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace HolidayTrivia.Tests
{
	[Collection("Game")]
	public class QuestionsTests
	{
		static string[] QuestionTexts()
		{
			return XElement.Load("Questions.xml").Descendants("Q").Select(q => q.Value).ToArray();
		}

		static string[] Deal(Questions deck, int count)
		{
			return Enumerable.Range(0, count).Select(i => deck.GetNextQuestion().Question).ToArray();
		}

		[Fact]
		public void TrialDealsOnlyTheFirstTwentyEachOnceBeforeReshuffling()
		{
			var deck = new Questions();
			deck.Load("Questions.xml");

			string[] dealt = Deal(deck, 20);

			// Both sides are sorted, so the order dealt does not matter, but each of the first 20
			// must come exactly once.
			Assert.Equal(QuestionTexts().Take(20).OrderBy(q => q), dealt.OrderBy(q => q));
			// The 21st deal repeats one of those 20.
			Assert.Contains(Deal(deck, 1)[0], dealt);
		}

		[Fact]
		public void FullGameDealsEveryQuestionOnce()
		{
			var deck = new Questions();
			deck.Load("Questions.xml");
			string[] all = QuestionTexts();

			Guide.IsTrialMode = false;
			try
			{
				Assert.Equal(all.OrderBy(q => q), Deal(deck, all.Length).OrderBy(q => q));
			}
			finally
			{
				// Trial is the default, so it is restored even if the assertion fails.
				Guide.IsTrialMode = true;
			}
		}

		[Fact]
		public void RandomizeKeepsTheRightAnswerOnTheButtonItAccepts()
		{
			Buttons[] buttons = { Buttons.A, Buttons.B, Buttons.X, Buttons.Y };
			// Answer 3 marks the third answer, "three", as the right one.
			var question = new QuestionDetails(XElement.Parse(
				"<Question><Q>Who?</Q><A1>one</A1><A2>two</A2><A3>three</A3><A4>four</A4><Answer>3</Answer></Question>"));

			// Repeated because each shuffle is random.
			for (int i = 0; i < 50; i++)
			{
				question.Randomize();

				Assert.Equal(new[] { "four", "one", "three", "two" }, question.answers.OrderBy(a => a));
				Assert.Equal(new[] { "three" }, Enumerable.Range(0, 4).Where(b => question.IsCorrectAnswer(buttons[b])).Select(b => question.answers[b]));
			}
		}
	}
}
