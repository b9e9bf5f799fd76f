// Stand-in for the quiz service (https://quizservice.example/api/{FuncName}): every function of
// the contract, answered from the question bank in data/quiz.xml, in the same Message XML as
// WordChallenge.CoreUtil's ObjectSerializer writes. The oral evaluation stands in for the
// speech-scoring service: it scores each word from the loudness of its share of the recording.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using WordChallenge.CoreUtil;

namespace StubServices
{
    /// <summary>
    /// The question bank: pools, their questions and a rank table per pool.
    /// </summary>
    public class QuizBank
    {
        public List<QuestionPool> QuestionPools { get; set; }
        public List<Question> Questions { get; set; }
        public List<RankingData> Rankings { get; set; }
    }

    public class QuizService
    {
        private readonly QuizBank _bank;
        private readonly object _lock = new object();

        /// <summary>
        /// Exam results and feedback as received.
        /// </summary>
        public List<ExamResultRequest> ExamResults = new List<ExamResultRequest>();
        public List<Feedback> Feedbacks = new List<Feedback>();

        public QuizService(string dataFolder)
        {
            using (var stream = File.OpenRead(Path.Combine(dataFolder, "quiz.xml")))
            {
                _bank = (QuizBank)new XmlSerializer(typeof(QuizBank)).Deserialize(stream);
            }
        }

        public StubResponse Answer(StubRequest request)
        {
            string function = request.PathAndQuery.Split('?')[0].Substring("/api/".Length);
            string body = request.BodyText;
            lock (_lock)
            {
                switch (function)
                {
                    case "QuestionPoolList":
                        return Reply(Read<object>(body), new QuestionPoolList { QuestionPools = _bank.QuestionPools });
                    case "RankingData":
                        return RankingData(Read<QuestionPool>(body));
                    case "GetQuestions":
                        return GetQuestions(Read<QuestionsRequest>(body));
                    case "ExamResult":
                        var result = Read<ExamResultRequest>(body);
                        ExamResults.Add(result.Paras);
                        return Reply<object>(result, null);
                    case "UserFeedback":
                        var feedback = Read<FeedbackRequest>(body);
                        Feedbacks.AddRange(feedback.Paras.Feedbacks);
                        return Reply<object>(feedback, null);
                    case "GetOralEnglishEvaluation":
                        var evaluation = Read<SentenceEvaRequest>(body);
                        return Evaluate(evaluation, evaluation.Paras.Guid, evaluation.Paras.WavBase64);
                    case "GetOralEnglishEvaluationV2":
                        var evaluationV2 = Read<SentenceEvaRequestV2>(body);
                        return Evaluate(evaluationV2, evaluationV2.Paras.Guid, evaluationV2.Paras.AudioStreamBase64);
                    case "GetQuestionsInternal":
                        return GetQuestionsInternal(Read<UserFeedbackRequest>(body));
                    case "EditQuestionPool":
                        return EditQuestionPool(Read<QuestionList>(body));
                    default:
                        return Reply<object>(Read<object>(body), null, "UnknownFunction");
                }
            }
        }

        private StubResponse RankingData(Message<QuestionPool> request)
        {
            RankingData ranking = _bank.Rankings.FirstOrDefault(r => r.QuestionPool == request.Paras.Name);
            if (ranking == null)
            {
                return Reply<RankingData>(request, null, "UnknownPool");
            }
            return Reply(request, new RankingData
            {
                QuestionPool = ranking.QuestionPool,
                Ranks = ranking.Ranks.OrderByDescending(r => int.Parse(r.Score)).ToList()
            });
        }

        private StubResponse GetQuestions(Message<QuestionsRequest> request)
        {
            if (!_bank.QuestionPools.Any(p => p.Name == request.Paras.QuestionPool))
            {
                return Reply<QuestionList>(request, null, "UnknownPool");
            }
            return Reply(request, new QuestionList
            {
                Questions = _bank.Questions.Where(q => q.QuestionPool == request.Paras.QuestionPool).Take(request.Paras.Num).ToList()
            });
        }

        /// <summary>
        /// The internal feedback list: questions of the pool that users reported, up to Num.
        /// </summary>
        private StubResponse GetQuestionsInternal(Message<UserFeedbackRequest> request)
        {
            var reported = new HashSet<string>(Feedbacks.Select(f => f.QuestionID));
            return Reply(request, new QuestionList
            {
                Questions = _bank.Questions.Where(q => q.QuestionPool == request.Paras.QuestionPool && reported.Contains(q.ID)).Take(request.Paras.Num).ToList()
            });
        }

        private StubResponse EditQuestionPool(Message<QuestionList> request)
        {
            foreach (Question edited in request.Paras.Questions)
            {
                int index = _bank.Questions.FindIndex(q => q.ID == edited.ID);
                if (index < 0)
                {
                    return Reply<object>(request, null, "UnknownQuestion");
                }
                _bank.Questions[index] = edited;
            }
            return Reply<object>(request, null);
        }

        private StubResponse Evaluate<T>(Message<T> request, string questionId, string audioBase64)
        {
            Question question = _bank.Questions.FirstOrDefault(q => q.ID == questionId);
            short[] samples;
            int sampleRate;
            if (question == null)
            {
                return Reply<ServiceRecord>(request, null, "UnknownQuestion");
            }
            if (!ReadWav(Convert.FromBase64String(audioBase64 ?? ""), out samples, out sampleRate))
            {
                return Reply<ServiceRecord>(request, null, "BadAudio");
            }

            string[] texts = question.Text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(w => w.Trim('.', ',', '!', '?', ';', ':', '"')).Where(w => w.Length > 0).ToArray();
            var words = new WordEO[texts.Length];
            for (int i = 0; i < texts.Length; i++)
            {
                int start = samples.Length * i / texts.Length;
                int end = samples.Length * (i + 1) / texts.Length;
                double sum = 0;
                for (int s = start; s < end; s++)
                {
                    sum += (double)samples[s] * samples[s];
                }
                double rms = end > start ? Math.Sqrt(sum / (end - start)) : 0;
                words[i] = new WordEO
                {
                    Text = texts[i],
                    // Loudness up to a quarter of full scale maps onto the range 0 to 5.
                    Score = Math.Round(Math.Min(5.0, rms / 8192.0 * 5.0), 1),
                    StartBoundaryInPitch = start,
                    EndBoundaryInPitch = end,
                    StartTime = (int)(start * 1000L / sampleRate),
                    EndTime = (int)(end * 1000L / sampleRate)
                };
            }

            double mean = words.Length == 0 ? 0 : words.Average(w => w.Score);
            double loudest = words.Length == 0 ? 0 : words.Max(w => w.Score);
            return Reply(request, new ServiceRecord
            {
                Status = 0,
                ErrorMessage = "Success",
                EvaluationOutcome = new SentenceEO
                {
                    Words = words,
                    PronunciationScore = Math.Round(mean, 1),
                    // Intonation: how many words keep at least half the loudness of the loudest.
                    IntonationScore = loudest == 0 ? 0 : Math.Round(5.0 * words.Count(w => w.Score >= loudest / 2) / words.Length, 1)
                }
            });
        }

        /// <summary>
        /// Reads 16-bit PCM samples (first channel) from a RIFF WAVE file.
        /// </summary>
        public static bool ReadWav(byte[] wav, out short[] samples, out int sampleRate)
        {
            samples = null;
            sampleRate = 0;
            if (wav.Length < 12 || System.Text.Encoding.ASCII.GetString(wav, 0, 4) != "RIFF" || System.Text.Encoding.ASCII.GetString(wav, 8, 4) != "WAVE")
            {
                return false;
            }
            int channels = 1;
            int bits = 0;
            for (int pos = 12; pos + 8 <= wav.Length; )
            {
                string id = System.Text.Encoding.ASCII.GetString(wav, pos, 4);
                int size = BitConverter.ToInt32(wav, pos + 4);
                if (id == "fmt ")
                {
                    channels = BitConverter.ToInt16(wav, pos + 10);
                    sampleRate = BitConverter.ToInt32(wav, pos + 12);
                    bits = BitConverter.ToInt16(wav, pos + 22);
                }
                else if (id == "data" && bits == 16 && sampleRate > 0)
                {
                    size = Math.Min(size, wav.Length - pos - 8);
                    samples = new short[size / 2 / channels];
                    for (int i = 0; i < samples.Length; i++)
                    {
                        samples[i] = BitConverter.ToInt16(wav, pos + 8 + i * 2 * channels);
                    }
                    return true;
                }
                pos += 8 + size + (size & 1);
            }
            return false;
        }

        private static Message<T> Read<T>(string body)
        {
            return ObjectSerializer<Message<T>>.FromXml(body);
        }

        /// <summary>
        /// The answer echoes the request's ClientID and SessionID.
        /// </summary>
        private static StubResponse Reply<T>(object request, T paras, string error = "Success")
        {
            Func<string, string> asked = name => (string)request.GetType().GetProperty(name).GetValue(request);
            var message = new Message<T>(paras) { ErrorMessage = error, FuncName = asked("FuncName"), ClientID = asked("ClientID"), SessionID = asked("SessionID") };
            return StubResponse.Text(200, "text/xml; charset=utf-8", ObjectSerializer<Message<T>>.ToXml(message));
        }
    }
}
