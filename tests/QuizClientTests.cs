/*
 * Drives ClientUtil and InternalUtil against the stub quiz service: pool, rank and question lists,
 * result and feedback submission, question edits, and oral evaluation of WAV recordings. Each call
 * returns a ResultSet, and the tests check its Success and ErrorMsg for both good and unknown
 * inputs. The last test places a local HttpListener between the client and the stub server. That
 * listener rewrites the SessionID in each answer, and the client is expected to refuse the
 * mismatched session.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using WordChallenge.CoreUtil;
using Xunit;

namespace Tests
{
    public class QuizClientTests
    {
        /// <summary>
        /// Wraps the recording as Base64 in a SentenceEvaRequestV2 and sends it through either
        /// evaluation call, so both calls receive the same request.
        /// </summary>
        private static ResultSet<ServiceRecord> Evaluate(string questionId, byte[] wav, bool v2)
        {
            var request = new SentenceEvaRequestV2 { Guid = questionId, AudioStreamBase64 = Convert.ToBase64String(wav), AuType = AudioType.Wav };
            return v2 ? ClientUtil.GetOralEnglishEvaluationV2(request) : ClientUtil.GetOralEnglishEvaluation(request);
        }

        [Fact]
        public void PoolsRanksAndQuestionsComeFromTheService()
        {
            var server = Stubs.Server;
            ResultSet<QuestionPoolList> pools = ClientUtil.GetQuestionPoolList();
            Assert.True(pools.Success);
            Assert.Equal(new[] { "OralDaily", "OralTravel", "CET4" }, pools.Data.QuestionPools.Select(p => p.Name));

            ResultSet<RankingData> ranks = ClientUtil.GetRankData("OralDaily");
            Assert.True(ranks.Success);
            // Ranks come ordered from the highest score threshold to zero, and each text contains
            // a ### separator.
            Assert.Equal(new[] { "90", "70", "50", "30", "0" }, ranks.Data.Ranks.Select(r => r.Score));
            Assert.All(ranks.Data.Ranks, r => Assert.Contains("###", r.Text));

            ResultSet<QuestionList> questions = ClientUtil.GetQuestions(3, "CET4");
            Assert.True(questions.Success);
            Assert.Equal(3, questions.Data.Questions.Count);
            // Every question must have exactly one choice marked as the right answer.
            Assert.All(questions.Data.Questions, q => Assert.Single(q.Choices, c => c.RightAnswer));

            ResultSet<RankingData> unknown = ClientUtil.GetRankData("NoSuchPool");
            Assert.False(unknown.Success);
            // An unknown pool fails, and the service's error text is passed through as ErrorMsg.
            Assert.Equal("UnknownPool", unknown.ErrorMsg);
            Assert.False(ClientUtil.GetQuestions(5, "NoSuchPool").Success);
        }

        [Fact]
        public void ResultsAndFeedbackAreSentAndTheFeedbackListShowsThem()
        {
            var server = Stubs.Server;
            // Takes the last of six questions; after the edit it reads the same position back, so
            // GetQuestions is expected to return the pool in a stable order.
            Question question = ClientUtil.GetQuestions(6, "CET4").Data.Questions.Last();
            Assert.True(ClientUtil.SubmitResult(new ExamResultRequest { QuestionPool = "CET4", Score = 80, TimeUsed = 42, Answers = new List<Answer>() }).Success);
            Assert.Contains(server.Quiz.ExamResults, r => r.Score == 80 && r.TimeUsed == 42);

            Assert.True(ClientUtil.SendFeedback(new List<string> { question.ID }).Success);
            ResultSet<QuestionList> feedback = InternalUtil.GetFeedback();
            Assert.True(feedback.Success);
            Assert.Contains(feedback.Data.Questions, q => q.ID == question.ID);

            question.Text = "Edited: " + question.Text;
            Assert.True(InternalUtil.UpdateQuestions(new List<Question> { question }).Success);
            Assert.Equal(question.Text, ClientUtil.GetQuestions(6, "CET4").Data.Questions.Last().Text);
            // An update for an id the service does not know must fail.
            Assert.False(InternalUtil.UpdateQuestions(new List<Question> { new Question { ID = "nope" } }).Success);
        }

        [Fact]
        public void OralEvaluationScoresEachWordOfTheSentenceFromTheRecording()
        {
            var server = Stubs.Server;
            Question question = ClientUtil.GetQuestions(1, "OralTravel").Data.Questions[0];
            // One tone segment per word: Stubs.Wav gives each amplitude half a second, so the
            // recording's length grows with the sentence.
            int words = question.Text.Split(' ').Length;

            ResultSet<ServiceRecord> loud = Evaluate(question.ID, Stubs.Wav(Enumerable.Repeat((short)12000, words).ToArray()), false);
            ResultSet<ServiceRecord> quiet = Evaluate(question.ID, Stubs.Wav(Enumerable.Repeat((short)1500, words).ToArray()), true);
            Assert.True(loud.Success);
            Assert.True(quiet.Success);
            // Expected word texts are the sentence split on spaces, with periods and commas
            // trimmed from both ends. For example, "Hello, world." gives Hello and world.
            Assert.Equal(question.Text.Split(' ').Select(w => w.Trim('.', ',')), loud.Data.EvaluationOutcome.Words.Select(w => w.Text));
            // The 12000-amplitude recording must score higher than the 1500-amplitude one.
            Assert.True(loud.Data.EvaluationOutcome.PronunciationScore > quiet.Data.EvaluationOutcome.PronunciationScore);

            // Three bytes are not a WAV, and "nope" is an unknown question id; both evaluations
            // must fail.
            Assert.False(Evaluate(question.ID, new byte[] { 1, 2, 3 }, true).Success);
            Assert.False(Evaluate("nope", Stubs.Wav(1000), false).Success);
        }

        [Fact]
        public void AnAnswerForAnotherSessionIsRefused()
        {
            var server = Stubs.Server;
            // Client requests go through the process-wide default proxy, which points at the stub
            // server. Swapping its Address reroutes every call through the rewriting listener.
            var proxy = (WebProxy)WebRequest.DefaultWebProxy;
            Uri stub = proxy.Address;
            var tamper = new HttpListener();
            // Random.Next excludes its upper bound, so the port falls between 20000 and 39999.
            int port = new Random().Next(20000, 40000);
            tamper.Prefixes.Add("http://*:" + port + "/");
            tamper.Start();
            new Thread(() =>
            {
                // Passes each request on to the stand-in and changes the SessionID of its answer.
                while (tamper.IsListening)
                {
                    HttpListenerContext context;
                    // GetContext throws once Close stops the listener, and that ends the thread.
                    try { context = tamper.GetContext(); } catch (Exception) { return; }
                    var forward = (HttpWebRequest)WebRequest.CreateDefault(context.Request.Url);
                    // Forwards through the stub proxy address captured before the swap. Using the
                    // default proxy here would send the request back into this listener.
                    forward.Proxy = new WebProxy(stub);
                    // Every forwarded request is sent as POST with the incoming body copied over.
                    forward.Method = "POST";
                    using (var body = forward.GetRequestStream()) { context.Request.InputStream.CopyTo(body); }
                    string answer;
                    using (WebResponse response = forward.GetResponse())
                    {
                        answer = new StreamReader(response.GetResponseStream()).ReadToEnd();
                    }
                    // Rewrites every SessionID element so it no longer matches the one the client
                    // sent.
                    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(Regex.Replace(answer, "<SessionID>[^<]*</SessionID>", "<SessionID>another</SessionID>"));
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();

            proxy.Address = new Uri("http://127.0.0.1:" + port + "/");
            try
            {
                ResultSet<QuestionPoolList> pools = ClientUtil.GetQuestionPoolList();
                Assert.False(pools.Success);
                // The rewritten answer is expected to be rejected with the same message by both
                // ClientUtil and InternalUtil.
                Assert.Equal("ClientId or SessionId not match", pools.ErrorMsg);
                Assert.Equal("ClientId or SessionId not match", InternalUtil.GetFeedback().ErrorMsg);
            }
            finally
            {
                // Restores the proxy before closing the listener so later tests reach the stub
                // server directly.
                proxy.Address = stub;
                tamper.Close();
            }
        }
    }
}
