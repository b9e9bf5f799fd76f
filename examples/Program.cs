using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DraleTo.Instrumentation;
using SkyDriveSyncUtil;
using StubServices;
using WordChallenge.CoreUtil;

namespace Examples
{
    /// <summary>
    /// One short example per library, against the stand-in services started in this process.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            StubServer server = StubServer.Start();
            server.RouteThisProcess();

            // 003: log events, then submit the pending ones.
            InstrumentationLogger logger = InstrumentationLogger.GetInstance();
            logger.Log(SendingType.Immediate, "Name", "example.start", InstrumentEvents.GeneralEventName);
            logger.Log(SendingType.Batch, "Name", "example.batch", "Query", "hello", InstrumentEvents.Query);
            logger.SubmitPendingLogs(SendingCondition.AnyNetwork);
            // Submission may still be under way when the call returns, so the posts get a second
            // to reach the collector before they are counted.
            Thread.Sleep(1000);
            Console.WriteLine("003 collector received {0} posts", server.Received.Count(r => r.Host == "www.bing.com"));

            // 004: sign-in needs a browser engine; start from a refresh token instead.
            var sync = new SyncUtil { ClientId = "example", ClientSecret = "secret", RedirectUri = "https://login.live.com/oauth20_desktop.srf", RefreshTokenString = "example-refresh-token" };
            Console.WriteLine("004 refreshed: {0}, expires in {1}", sync.RefreshToken(), sync.ExpireTime);
            string folder = (string)sync.CreateFolder(sync.GetTopFolderId(), "Example").Data["id"];
            string local = Path.Combine(Path.GetTempPath(), "example-words.txt");
            File.WriteAllText(local, "abandon\nbenefit\n");
            sync.UploadFile(folder, local);
            string fileId = sync.GetIdFromParent(folder, "example-words.txt");
            Console.WriteLine("004 uploaded {0} into {1}; downloaded: {2}", fileId, folder, sync.DownloadFile(fileId, local + ".copy"));
            // Arguments run left to right, so the file is deleted before the user info is read.
            Console.WriteLine("004 deleted: {0}; user: {1}", sync.DeleteFile(folder, "example-words.txt"), sync.GetUserInfo().Data["name"]);

            // 005: pools, rank data, questions, an oral evaluation and the internal feedback list.
            List<QuestionPool> pools = ClientUtil.GetQuestionPoolList().Data.QuestionPools;
            Console.WriteLine("005 pools: {0}", string.Join(", ", pools.Select(p => p.Name + " (" + p.QPType + ")")));
            Console.WriteLine("005 OralDaily ranks by score: {0}", string.Join(", ", ClientUtil.GetRankData("OralDaily").Data.Ranks.Select(r => r.Score)));
            // Assumes the OralDaily pool holds at least one question; an empty list throws here.
            Question question = ClientUtil.GetQuestions(5, "OralDaily").Data.Questions[0];
            Console.WriteLine("005 first question: {0}", question.Text);
            SentenceEO outcome = ClientUtil.GetOralEnglishEvaluation(new SentenceEvaRequestV2 { Guid = question.ID, AudioStreamBase64 = Convert.ToBase64String(Wav()), AuType = AudioType.Wav }).Data.EvaluationOutcome;
            Console.WriteLine("005 evaluation: {0}", string.Join(" ", outcome.Words.Select(w => w.Text + "=" + w.Score)));
            ClientUtil.SendFeedback(new List<string> { ClientUtil.GetQuestions(1, "CET4").Data.Questions[0].ID });
            Console.WriteLine("005 feedback list: {0}", string.Join(", ", InternalUtil.GetFeedback().Data.Questions.Select(q => q.Headword)));
            server.Stop();
        }

        /// <summary>
        /// Two seconds of a 16 kHz mono tone that grows louder.
        /// </summary>
        private static byte[] Wav()
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            const int rate = 16000, count = rate * 2;
            // The RIFF size counts every byte after its own eight: 36 header bytes plus 64000 data
            // bytes gives 64036.
            writer.Write("RIFF".ToCharArray()); writer.Write(36 + count * 2); writer.Write("WAVEfmt ".ToCharArray());
            // Byte rate is two bytes per mono 16-bit sample: 16000 * 2 = 32000.
            writer.Write(16); writer.Write((short)1); writer.Write((short)1); writer.Write(rate); writer.Write(rate * 2);
            writer.Write((short)2); writer.Write((short)16); writer.Write("data".ToCharArray()); writer.Write(count * 2);
            for (int i = 0; i < count; i++)
            {
                // Amplitude rises linearly from 0 to just under 10000, below a third of full
                // scale.
                writer.Write((short)(10000.0 * i / count * Math.Sin(2 * Math.PI * 440 * i / rate)));
            }
            return stream.ToArray();
        }
    }
}
