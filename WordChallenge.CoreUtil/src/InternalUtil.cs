/*
 * Follows the same pattern as ClientUtil: build a Message, serialize it, post it, parse the reply
 * into a ResultSet. Here no Auth header is sent, and both the client id and the session id are
 * fresh random guids on every call, so nothing is read from or written to the registry.
 * GetFeedback fetches a question list and UpdateQuestions sends an edited one. Both methods reject
 * a "success" reply that does not echo the ids sent in the same call.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace WordChallenge.CoreUtil
{
    /// <summary>
    /// Utility for send a http request for internal use
    /// </summary>
    public class InternalUtil
    {
        /// <summary>
        /// Same template as ClientUtil's; each method fills {0} with a path that differs from its
        /// FuncName.
        /// </summary>
        private const string RequestAddress = "https://quizservice.example/api/{0}";
        
        private static string GenerateSessionId()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Returns a bare guid with dashes and no "Desktop." prefix. The echo check still works
        /// because the reply is compared against the value sent in the same call.
        /// </summary>
        private static string GetClientId()
        {
            return Guid.NewGuid().ToString();
        }
        
        /// <summary>
        /// Get feedback question list
        /// </summary>
        /// <returns></returns>
        public static ResultSet<QuestionList> GetFeedback()
        {
            // The URL path is "GetQuestionsInternal" while the envelope's FuncName is
            // "GetUserFeedback"; the request carries both.
            string address = string.Format(RequestAddress, "GetQuestionsInternal");
            // Count and pool are fixed here and cannot be chosen by the caller; QHeadword and
            // CHeadword stay null.
            Message<UserFeedbackRequest> msgUser = new Message<UserFeedbackRequest>(
                new UserFeedbackRequest() 
                { 
                    Num = 10, 
                    QuestionPool = "CET4"},
                ErrorType.Success);
            msgUser.FuncName = "GetUserFeedback";
            msgUser.ClientID = GetClientId();
            msgUser.SessionID = GenerateSessionId();

            string body = ObjectSerializer<Message<UserFeedbackRequest>>.ToXml(msgUser);


            // No headers argument, so no Auth header is added.
            string response = HttpUtil.CreateHttpPostResponse(address, body);


            Message<QuestionList> msg = ObjectSerializer<Message<QuestionList>>.FromXml(response);

            // Success needs "success" in any case, a non-null payload, and matching ClientID and
            // SessionID.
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
        /// Update question list
        /// </summary>
        /// <param name="questionList"></param>
        /// <returns></returns>
        public static ResultSet<object> UpdateQuestions(List<Question> questionList)
        {
            string address = string.Format(RequestAddress, "EditQuestionPool");
            // The two-argument constructor sets the outgoing ErrorMessage to "Success"; the empty
            // QuestionList's Questions is then replaced with the caller's list.
            Message<QuestionList> msgUser = new Message<QuestionList>(new QuestionList(), ErrorType.Success);
            msgUser.FuncName = "UpdateQuestions";
            msgUser.ClientID = GetClientId();
            msgUser.SessionID = GenerateSessionId();
            msgUser.Paras.Questions = questionList;

            string body = ObjectSerializer<Message<QuestionList>>.ToXml(msgUser);

            string response = HttpUtil.CreateHttpPostResponse(address, body);

            Message<object> msg = ObjectSerializer<Message<object>>.FromXml(response);

            // Unlike ClientUtil.SendFeedback, this compares the echoed ids even though no payload
            // is expected.
            if (msg.ErrorMessage.ToLower() == "success")
            {
                if (msg.ClientID != msgUser.ClientID || msg.SessionID != msgUser.SessionID)
                {
                    return new ResultSet<object>(false, "ClientId or SessionId not match", null);
                }
                return new ResultSet<object>(true, string.Empty, null);
            }

            return new ResultSet<object>(false, msg.ErrorMessage, null);
        }
    }
}
