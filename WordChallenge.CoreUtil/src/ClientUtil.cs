/*
 * Wraps each remote function in a static method that builds a Message envelope and stamps it with
 * a client id and a fresh session id. The client id is read from a per-user registry value, or
 * written there first. The method serializes the envelope to XML, signs the client id and function
 * name into an Auth header, and posts it through HttpUtil.CreateHttpPostResponse. The reply is
 * parsed back into a Message and turned into a ResultSet, which succeeds only when the reply's
 * ErrorMessage reads "success" in any letter case. GetClientId runs, and touches the registry, on
 * every call. A transport failure comes back as HttpUtil's fixed "Fail" envelope, so it surfaces
 * as Success false with ErrorMsg "Fail".
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Win32;

namespace WordChallenge.CoreUtil
{
    /// <summary>
    /// Utility for send a http request from the desktop client
    /// </summary>
    public class ClientUtil
    {
        /// <summary>
        /// Each public method fills {0} with the same string it puts in FuncName, so the URL path
        /// and the envelope's function name always match in this class.
        /// </summary>
        private const string RequestAddress = "https://quizservice.example/api/{0}";
        /// <summary>
        /// Subkey under HKEY_CURRENT_USER that holds the persisted client id; CreateSubKey opens it
        /// or creates it when absent, so a first run reads an empty key rather than failing.
        /// </summary>
        private const string RegPath = "Software\\Microsoft\\BingDict\\Config\\";

        public static readonly string AssemblyVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

        /// <summary>
        /// A new value on every call, so no two requests share a session id; the guid keeps its
        /// dashes, giving "Desktop.&lt;version&gt;.xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx".
        /// </summary>
        private static string GenerateSessionId()
        {
            return "Desktop." + AssemblyVersion + "." + Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Any exception from opening or writing the key is swallowed, so a failed write only means
        /// the next GetClientId finds no value and generates another id.
        /// </summary>
        private static void SetClientId(string id)
        {
            RegistryKey key = null;
            try
            {
                key = Registry.CurrentUser.CreateSubKey(RegPath);
                key.SetValue("theme_file_uid_key", id);
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs whether or not SetValue threw, so the key handle is released on both paths.
                if (key != null)
                {
                    key.Close();
                }
            }
        }

        /// <summary>
        /// Builds "Desktop.&lt;version&gt;.&lt;id&gt;", where &lt;id&gt; is the stored value with
        /// everything up to its last '+' dropped and every '-' removed. For example, a stored
        /// "abc+12-34" becomes "Desktop.1.2.0.0.1234".
        /// </summary>
        private static string GetClientId()
        {
            string clientId = string.Empty;
            RegistryKey key = null;
            try
            {
                key = Registry.CurrentUser.CreateSubKey(RegPath);
                // If the value exists but is not a string, the cast throws and control falls to
                // the catch path below.
                string stored = (string)key.GetValue("theme_file_uid_key");
                if (stored != null)
                {
                    // Only the text after the last '+' is kept. Stored "x+ab" gives index 1 and
                    // Substring(2, 2) = "ab"; a trailing '+' yields an empty id and the result
                    // "Desktop.<version>.".
                    int index = stored.LastIndexOf('+');
                    if (index >= 0)
                    {
                        stored = stored.Substring(index + 1, stored.Length - 1 - index);
                    }

                    // Drops every dash, so a stored guid "1a2b-..." reads back as "1a2b...".
                    for (int pos = 0; pos < stored.Length; pos++)
                    {
                        if (stored[pos] != '-')
                        {
                            clientId += stored[pos];
                        }
                    }

                    return "Desktop." + AssemblyVersion + "." + clientId;
                }

                // Reached only when the value is absent: a new guid is stored with dashes and
                // returned without them, which matches what the read path above yields for it on
                // later calls.
                clientId = Guid.NewGuid().ToString();
                SetClientId(clientId);
                return "Desktop." + AssemblyVersion + "." + clientId.Replace("-", "");
            }
            catch (Exception)
            {
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }

            // Reached only when the try block threw, since both of its paths return. A new guid is
            // stored, but this return keeps its dashes, unlike the path above.
            clientId = Guid.NewGuid().ToString();
            SetClientId(clientId);
            return "Desktop." + AssemblyVersion + "." + clientId;
        }

        /// <summary>
        /// Send user feedback for questions
        /// </summary>
        /// <param name="questionIdList"></param>
        /// <returns></returns>
        public static ResultSet<object> SendFeedback(List<string> questionIdList)
        {
            string address = string.Format(RequestAddress, "UserFeedback");
            // The two-argument constructor sets the outgoing ErrorMessage to "Success" and Paras
            // to an empty FeedbackRequest, whose list is filled below.
            Message<FeedbackRequest> msgUser = new Message<FeedbackRequest>(new FeedbackRequest(), ErrorType.Success);
            msgUser.FuncName = "UserFeedback";
            // ClientID and FuncName must be set before the Auth header is computed, because the
            // signature is derived from exactly these two values.
            msgUser.ClientID = GetClientId();
            msgUser.SessionID = GenerateSessionId();
            msgUser.Paras.Feedbacks = new List<Feedback>();
            // Adds one Feedback per id, duplicates included; an empty list sends an empty
            // Feedbacks element, and a null list throws here before any request is made.
            foreach (string questionId in questionIdList)
            {
                msgUser.Paras.Feedbacks.Add(new Feedback() { QuestionID = questionId });
            }

            string body = ObjectSerializer<Message<FeedbackRequest>>.ToXml(msgUser);

            Dictionary<string, string> headers = new Dictionary<string, string>();
            // The signature covers only the client id and the function name, not the session id or
            // the body.
            headers["Auth"] = Security.GenerateSigature(msgUser.ClientID, msgUser.FuncName);

            string response = HttpUtil.CreateHttpPostResponse(address, body, headers);

            Message<object> msg = ObjectSerializer<Message<object>>.FromXml(response);

            // Unlike the getters below, this method does not compare the reply's ClientID and
            // SessionID with those it sent.
            if (msg.ErrorMessage.ToLower() == "success")
            {
                return new ResultSet<object>(true, string.Empty, null);
            }

            return new ResultSet<object>(false, msg.ErrorMessage, null);
        }

        /// <summary>
        /// Submit exam result
        /// </summary>
        /// <param name="examResult"></param>
        /// <returns></returns>
        public static ResultSet<object> SubmitResult(ExamResultRequest examResult)
        {
            string address = string.Format(RequestAddress, "ExamResult");
            // The parameterless constructor leaves the outgoing ErrorMessage null, unlike
            // SendFeedback and GetQuestions.
            Message<ExamResultRequest> msgUser = new Message<ExamResultRequest>();
            msgUser.FuncName = "ExamResult";
            msgUser.ClientID = GetClientId();
            msgUser.SessionID = GenerateSessionId();
            // The caller's ExamResultRequest is serialized as given; no field is checked here.
            msgUser.Paras = examResult;

            string body = ObjectSerializer<Message<ExamResultRequest>>.ToXml(msgUser);

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers["Auth"] = Security.GenerateSigature(msgUser.ClientID, msgUser.FuncName);

            string response = HttpUtil.CreateHttpPostResponse(address, body, headers);

            Message<object> msg = ObjectSerializer<Message<object>>.FromXml(response);

            // Success carries no data; only the server's ErrorMessage matters.
            if (msg.ErrorMessage.ToLower() == "success")
            {
                return new ResultSet<object>(true, string.Empty, null);
            }

            return new ResultSet<object>(false, msg.ErrorMessage, null);
        }

        /// <summary>
        /// Get ranking data of a question pool
        /// </summary>
        /// <param name="questionPoolName"></param>
        /// <returns></returns>
        public static ResultSet<RankingData> GetRankData(string questionPoolName)
        {
            string address = string.Format(RequestAddress, "RankingData");
            Message<QuestionPool> msgUser = new Message<QuestionPool>();
            msgUser.FuncName = "RankingData";
            msgUser.ClientID = GetClientId();
            msgUser.SessionID = GenerateSessionId();
            msgUser.Paras = new QuestionPool();
            msgUser.Paras.Name = questionPoolName;

            string body = ObjectSerializer<Message<QuestionPool>>.ToXml(msgUser);

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers["Auth"] = Security.GenerateSigature(msgUser.ClientID, msgUser.FuncName);

            string response = HttpUtil.CreateHttpPostResponse(address, body, headers);

            Message<RankingData> msg = ObjectSerializer<Message<RankingData>>.FromXml(response);

            // Success needs both the "success" text and a non-null payload; a "success" reply
            // without Paras falls through and fails with ErrorMsg "Success".
            if (msg.ErrorMessage.ToLower() == "success" && msg.Paras != null)
            {
                // The reply must echo the exact ClientID and SessionID sent. Because the session
                // id is new each call, this ties the reply to this request, and any mismatch
                // discards even a valid payload.
                if (msg.ClientID != msgUser.ClientID || msg.SessionID != msgUser.SessionID)
                {
                    return new ResultSet<RankingData>(false, "ClientId or SessionId not match", null);
                }
                return new ResultSet<RankingData>(true, string.Empty, msg.Paras);
            }

            return new ResultSet<RankingData>(false, msg.ErrorMessage, null);
        }

        /// <summary>
        /// Get question list
        /// </summary>
        /// <param name="questionNumber"></param>
        /// <param name="questionPoolName"></param>
        /// <returns></returns>
        public static ResultSet<QuestionList> GetQuestions(int questionNumber, string questionPoolName)
        {
            string address = string.Format(RequestAddress, "GetQuestions");
            // questionNumber and the pool name go into the request unchecked; zero or negative
            // counts are left for the server to handle.
            Message<QuestionsRequest> msgUser = new Message<QuestionsRequest>(
                new QuestionsRequest()
                {
                    Num = questionNumber,
                    QuestionPool = questionPoolName
                },
                ErrorType.Success);
            msgUser.FuncName = "GetQuestions";
            msgUser.ClientID = GetClientId();
            msgUser.SessionID = GenerateSessionId();

            string body = ObjectSerializer<Message<QuestionsRequest>>.ToXml(msgUser);

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers["Auth"] = Security.GenerateSigature(msgUser.ClientID, msgUser.FuncName);

            string response = HttpUtil.CreateHttpPostResponse(address, body, headers);

            Message<QuestionList> msg = ObjectSerializer<Message<QuestionList>>.FromXml(response);

            if (msg.ErrorMessage.ToLower() == "success" && msg.Paras != null)
            {
                if (msg.ClientID != msgUser.ClientID || msg.SessionID != msgUser.SessionID)
                {
                    return new ResultSet<QuestionList>(false, "ClientId or SessionId not match", null);
                }
                return new ResultSet<QuestionList>(true, string.Empty, msg.Paras);
            }

            return new ResultSet<QuestionList>(false, msg.ErrorMessage, null);
        }

        /// <summary>
        /// Get question pool list
        /// </summary>
        /// <returns></returns>
        public static ResultSet<QuestionPoolList> GetQuestionPoolList()
        {
            string address = string.Format(RequestAddress, "QuestionPoolList");
            // No parameters are sent for this function; Paras stays null.
            Message<object> msgUser = new Message<object>();
            msgUser.FuncName = "QuestionPoolList";
            msgUser.ClientID = GetClientId();
            msgUser.SessionID = GenerateSessionId();

            string body = ObjectSerializer<Message<object>>.ToXml(msgUser);

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers["Auth"] = Security.GenerateSigature(msgUser.ClientID, msgUser.FuncName);

            string response = HttpUtil.CreateHttpPostResponse(address, body, headers);

            Message<QuestionPoolList> msg = ObjectSerializer<Message<QuestionPoolList>>.FromXml(response);

            if (msg.ErrorMessage.ToLower() == "success" && msg.Paras != null)
            {
                if (msg.ClientID != msgUser.ClientID || msg.SessionID != msgUser.SessionID)
                {
                    return new ResultSet<QuestionPoolList>(false, "ClientId or SessionId not match", null);
                }
                return new ResultSet<QuestionPoolList>(true, string.Empty, msg.Paras);
            }

            return new ResultSet<QuestionPoolList>(false, msg.ErrorMessage, null);
        }

        /// <summary>
        /// Get oral english evaluation
        /// </summary>
        /// <param name="sentEvaReq"></param>
        /// <returns></returns>
        public static ResultSet<ServiceRecord> GetOralEnglishEvaluation(SentenceEvaRequestV2 sentEvaReq)
        {
            string address = string.Format(RequestAddress, "GetOralEnglishEvaluation");
            // Copies only the Guid and the audio text into the older request shape, so AuType from
            // the caller is not sent on this path.
            SentenceEvaRequest request = new SentenceEvaRequest();
            request.Guid = sentEvaReq.Guid;
            request.WavBase64 = sentEvaReq.AudioStreamBase64;

            Message<SentenceEvaRequest> msgUser = new Message<SentenceEvaRequest>();
            msgUser.FuncName = "GetOralEnglishEvaluation";
            msgUser.ClientID = GetClientId();
            msgUser.SessionID = GenerateSessionId();
            msgUser.Paras = request;

            string body = ObjectSerializer<Message<SentenceEvaRequest>>.ToXml(msgUser);

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers["Auth"] = Security.GenerateSigature(msgUser.ClientID, msgUser.FuncName);

            string response = HttpUtil.CreateHttpPostResponse(address, body, headers);

            Message<ServiceRecord> msg = ObjectSerializer<Message<ServiceRecord>>.FromXml(response);

            // Unlike the other methods, a missing ErrorMessage counts as success here, and there
            // is no ClientID or SessionID echo check. A payload is still required.
            if (msg.ErrorMessage == null || msg.ErrorMessage.ToLower() == "success")
            {
                if (msg.Paras != null)
                {
                    return new ResultSet<ServiceRecord>(true, string.Empty, msg.Paras);
                }
            }

            // If ErrorMessage was null and Paras was null, this failure carries a null ErrorMsg.
            return new ResultSet<ServiceRecord>(false, msg.ErrorMessage, null);
        }

        /// <summary>
        /// Get oral english evaluation, second version
        /// </summary>
        /// <param name="sentEvaReq"></param>
        /// <returns></returns>
        public static ResultSet<ServiceRecord> GetOralEnglishEvaluationV2(SentenceEvaRequestV2 sentEvaReq)
        {
            string address = string.Format(RequestAddress, "GetOralEnglishEvaluationV2");
            Message<SentenceEvaRequestV2> msgUser = new Message<SentenceEvaRequestV2>();
            msgUser.FuncName = "GetOralEnglishEvaluationV2";
            msgUser.ClientID = GetClientId();
            msgUser.SessionID = GenerateSessionId();
            // Sends the caller's request whole, including AuType, unlike GetOralEnglishEvaluation.
            msgUser.Paras = sentEvaReq;

            string body = ObjectSerializer<Message<SentenceEvaRequestV2>>.ToXml(msgUser);

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers["Auth"] = Security.GenerateSigature(msgUser.ClientID, msgUser.FuncName);

            string response = HttpUtil.CreateHttpPostResponse(address, body, headers);

            Message<ServiceRecord> msg = ObjectSerializer<Message<ServiceRecord>>.FromXml(response);

            if (msg.ErrorMessage == null || msg.ErrorMessage.ToLower() == "success")
            {
                if (msg.Paras != null)
                {
                    return new ResultSet<ServiceRecord>(true, string.Empty, msg.Paras);
                }
            }

            return new ResultSet<ServiceRecord>(false, msg.ErrorMessage, null);
        }
    }
}
