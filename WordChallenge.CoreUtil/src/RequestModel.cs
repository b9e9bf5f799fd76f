/*
 * Defines the request-side XML contracts. Message<T> is the envelope every call sends and
 * receives; its XmlType name keeps the root element "Message" whatever T is. ErrorType is never
 * serialized itself: the Message constructor turns it into ErrorMessage text. The remaining
 * classes are the payloads placed in Paras by ClientUtil and InternalUtil.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace WordChallenge.CoreUtil
{
    /// <summary>
    /// Error type of a message
    /// </summary>
    public enum ErrorType
    {
        /// <summary>
        /// Only the Message constructor reads these values; each is mapped to fixed text there.
        /// </summary>
        Success = 0,
        RequestBodyError = 1,
        NotSupport = 2
    }

    /// <summary>
    /// Message model
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [XmlType(TypeName = "Message")]
    public class Message<T>
    {
        /// <summary>
        /// The getters in ClientUtil and InternalUtil compare this and ClientID between request and
        /// reply.
        /// </summary>
        public string SessionID { get; set; }
        public string ClientID { get; set; }
        public string FuncName { get; set; }
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Serialized as a Paras element whose contents depend on T.
        /// </summary>
        public T Paras { get; set; }

        /// <summary>
        /// An ErrorType value outside the three members, such as (ErrorType)5, takes the default
        /// branch and gives "Unknown Error".
        /// </summary>
        public Message(T paras, ErrorType errorType = ErrorType.Success) 
        {
            Paras = paras;

            switch (errorType)
            {
                case ErrorType.Success:
                    ErrorMessage = "Success";
                    break;
                case ErrorType.RequestBodyError:
                    ErrorMessage = "Request Body Error";
                    break;
                case ErrorType.NotSupport:
                    ErrorMessage = "Function not Support";
                    break;
                default:
                    ErrorMessage = "Unknown Error";
                    break;
            }
        }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to deserialize replies; every
        /// property starts null.
        /// </summary>
        public Message()
        {
        }

    }

    /// <summary>
    /// Answer
    /// </summary>
    public class Answer
    {
        public string QuestionID { get; set; }

        public List<AnswerChoice> Choices { get; set; }
    }

    /// <summary>
    /// AnswerChoice
    /// </summary>
    public class AnswerChoice
    {
        public string ID { get; set; }

        /// <summary>
        /// Carries the user's choice for one AnswerChoice, identified by ID.
        /// </summary>
        public bool UserAnswer { get; set; }
    }

    /// <summary>
    /// Feedback
    /// </summary>
    public class Feedback
    {
        public string QuestionID { get; set; }
    }

    /// <summary>
    /// UserFeedbackRequest
    /// </summary>
    public class UserFeedbackRequest
    {
        public int Num { get; set; }

        public string QuestionPool { get; set; }

        public string QHeadword { get; set; }

        public string CHeadword { get; set; }
    }


    /// <summary>
    /// QuestionRequestQuestions
    /// </summary>
    public class QuestionsRequest
    {
        /// <summary>
        /// Sent as given by ClientUtil.GetQuestions; no range is enforced here.
        /// </summary>
        public int Num { get; set; }

        public string QuestionPool{ get; set; }

    }

    /// <summary>
    /// ExamResultRequest
    /// </summary>
    public class ExamResultRequest
    {
        public string QuestionPool{ get; set; }

        public int Score{ get; set; }

        /// <summary>
        /// Value is passed through as given, with no unit stated or checked here.
        /// </summary>
        public int TimeUsed { get; set; }

        public List<Answer> Answers { get; set; }
    }

    /// <summary>
    /// FeedbackRequest
    /// </summary>
    public class FeedbackRequest
    {
        public List<Feedback> Feedbacks { get; set; }
    }
}
