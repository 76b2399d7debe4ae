/*
 * Reads trivia questions from an XML file and deals them out in random order without repeats until
 * the pool runs dry. Each QuestionDetails holds a question, four answers and a 1-based correct
 * index. It can shuffle its answers while keeping that index on the same text. Questions keeps a
 * full set and a trial set of the first 20, each with its own available and used index lists.
 * Which pair is used depends on Guide.IsTrialMode at the moment of each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace HolidayTrivia
{
	public class QuestionDetails
	{
		string question;
		int correctAnswer = 0;

		public string[] answers = new string[4];

		public QuestionDetails()
		{
		}

		public QuestionDetails(XElement questionElement)
		{
			this.Load(questionElement);
		}

		/// <summary>
		/// Each element needs Q, A1 to A4 and Answer descendants. First throws if one is missing,
		/// and Convert.ToInt32 throws if Answer is not an integer.
		/// </summary>
		public void Load(XElement questionElement)
		{
			question = questionElement.Descendants("Q").First().Value;

			answers[0] = questionElement.Descendants("A1").First().Value;
			answers[1] = questionElement.Descendants("A2").First().Value;
			answers[2] = questionElement.Descendants("A3").First().Value;
			answers[3] = questionElement.Descendants("A4").First().Value;

			// The index is 1-based: 1 to 4 match A1 to A4 and, in IsCorrectAnswer, the A, B, X and
			// Y buttons.
			correctAnswer = Convert.ToInt32(questionElement.Descendants("Answer").First().Value);
		}

		/// <summary>
		/// Draws the four original positions in random order without replacement to build a new
		/// array, then finds where the old correct text landed.
		/// </summary>
		public void Randomize()
		{
			List<int> answersList = new List<int>() { 0, 1, 2, 3 };
			string[] answersTemp = new string[4] { answers[0], answers[1], answers[2], answers[3] };

			answers = new string[4];

			Random random = new Random();
			for (int i = 0; i < 4; i++)
			{
				int index = answersList[random.Next(answersList.Count)];
				answersList.Remove(index);

				answers[i] = answersTemp[index];
			}

			// Update the correct answer
			for (int i = 0; i < 4; i++)
			{
				// Matches by text. Example: the correct answer was 2 and the draw order is 3, 2,
				// 0, 1; the old second answer lands in the fourth slot, so correctAnswer becomes
				// 4.
				if (answersTemp[correctAnswer - 1] == answers[i])
				{
					correctAnswer = i + 1;
					break;
				}
			}
		}

		public string Question
		{
			get { return question; }
		}

		public string Answer1
		{
			get { return answers[0]; }
		}

		public string Answer2
		{
			get { return answers[1]; }
		}

		public string Answer3
		{
			get { return answers[2]; }
		}

		public string Answer4
		{
			get { return answers[3]; }
		}

		public int CorrectAnswer
		{
			get { return correctAnswer; }
		}

		public bool IsCorrectAnswer(Microsoft.Xna.Framework.Input.Buttons button)
		{
			if ((correctAnswer == 1 && button == Microsoft.Xna.Framework.Input.Buttons.A) ||
				(correctAnswer == 2 && button == Microsoft.Xna.Framework.Input.Buttons.B) ||
				(correctAnswer == 3 && button == Microsoft.Xna.Framework.Input.Buttons.X) ||
				(correctAnswer == 4 && button == Microsoft.Xna.Framework.Input.Buttons.Y))
			{
				return true;
			}

			return false;
		}
	}

	public class Questions
	{
		private const int numTrialQuestions = 20;

		List<QuestionDetails> questions = new List<QuestionDetails>();

		List<int> availableQuestions = new List<int>(); // Available question indices
		List<int> usedQuestions = new List<int>(); // Used question indices

		List<QuestionDetails> questionsTRIAL = new List<QuestionDetails>();

		List<int> availableQuestionsTRIAL = new List<int>(); // Available question indices
		List<int> usedQuestionsTRIAL = new List<int>(); // Used question indices

		public Questions()
		{
		}

		public void Load(string xmlFilename)
		{

			//
			// Load questions xml file
			//
			XElement rootElement = XElement.Load(xmlFilename);
			IEnumerable<XElement> elements = rootElement.Descendants("Question");

			foreach (XElement questionsElement in elements)
			{
				questions.Add(new QuestionDetails(questionsElement));
			}

			//
			// In TRIAL mode we can only play on the first 20 questions
			//
			for (int i = 0; i < numTrialQuestions; ++i)
			{
				// Load needs at least 20 question elements, because this loop indexes the first 20
				// entries of the full list directly.
				questionsTRIAL.Add(questions[i]);
			}

			// Fills only the current mode's index list; the other mode's list is filled by its
			// first GetNextQuestion.
			this.ShuffleQuestions();
		}

		/// <summary>
		/// Builds a random permutation of the current mode's indices by removing entries one at a
		/// time from an ordered list, and clears the used list.
		/// </summary>
		private void ShuffleQuestions()
		{
			//
			// Shuffle the questions
			//
			if (!Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
			{
				availableQuestions.Clear();
				usedQuestions.Clear();

				List<int> indexList = new List<int>();
				for (int i = 0; i < questions.Count; ++i)
				{
					indexList.Add(i);
				}

				Random random = HolidayGame.Instance.random;

				for (int i = 0; i < questions.Count(); ++i)
				{
					int index = indexList[random.Next(indexList.Count)];

					availableQuestions.Add(index);
					indexList.Remove(index);
				}
			}
			else
			{
				availableQuestionsTRIAL.Clear();
				usedQuestionsTRIAL.Clear();

				List<int> indexList = new List<int>();
				for (int i = 0; i < questionsTRIAL.Count; ++i)
				{
					indexList.Add(i);
				}

				Random random = HolidayGame.Instance.random;

				for (int i = 0; i < questionsTRIAL.Count(); ++i)
				{
					int index = indexList[random.Next(indexList.Count)];

					availableQuestionsTRIAL.Add(index);
					indexList.Remove(index);
				}
			}
		}

		/// <summary>
		/// Refills an empty pool, so questions repeat only after every one in the set has been
		/// dealt. The pick is random again within the already shuffled list, and the chosen index
		/// moves from the available list to the used list.
		/// </summary>
		public QuestionDetails GetNextQuestion()
		{
			if (!Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
			{
				//
				// If we run out of questions, reshuffle
				//
				if (availableQuestions.Count() == 0)
				{
					this.ShuffleQuestions();
				}

				Random random = HolidayGame.Instance.random;

				//
				// Pick a question
				//
				int ii = random.Next(availableQuestions.Count());
				int i = availableQuestions[ii];

				//
				// Mark the question in use
				//
				availableQuestions.Remove(i);
				usedQuestions.Add(i);

				return questions[i];
			}
			else
			{
				//
				// If we run out of questions, reshuffle
				//
				if (availableQuestionsTRIAL.Count() == 0)
				{
					this.ShuffleQuestions();
				}

				Random random = HolidayGame.Instance.random;

				//
				// Pick a question
				//
				int ii = random.Next(availableQuestionsTRIAL.Count());
				int i = availableQuestionsTRIAL[ii];

				//
				// Mark the question in use
				//
				availableQuestionsTRIAL.Remove(i);
				usedQuestionsTRIAL.Add(i);

				return questionsTRIAL[i];
			}
		}
	}
}
