/*
 * Defines reply-side payloads that XmlSerializer fills into Message<T>.Paras: question lists with
 * choices, question pools, and ranking data. ResultSet<T> is the read-only outcome every client
 * method returns. Success is true only with an empty ErrorMsg; on failure it carries the server's
 * text, "Fail", or "ClientId or SessionId not match", with default Data.
 */
using System.Collections.Generic;

namespace WordChallenge.CoreUtil
{
    /// <summary>
    /// QuestionList
    /// </summary>
    public class QuestionList
    {
        /// <summary>
        /// A public field rather than a property; XmlSerializer handles both, so it still maps to a
        /// Questions element.
        /// </summary>
        public List<Question> Questions;
    }

    /// <summary>
    /// Question
    /// </summary>
    public class Question
    {
        public int CorrectCount { get; set; }
        public int WrongCount { get; set; }
        public string ID { get; set; }
        public string QuestionPool { get; set; }
        public string Headword { get; set; }
        public string Text { get; set; }
        public string WordToAdd { get; set; }
        public string WordToSearch { get; set; }
        /// <summary>
        /// Included in the list that InternalUtil.UpdateQuestions sends back.
        /// </summary>
        public bool Reviewed { get; set; }
        public int UserVote { get; set; }
        public string Phonetic { get; set; }
        public string MP3Sig { get; set; }
        public List<Choice> Choices { get; set; }
    }

    /// <summary>
    /// Choice
    /// </summary>
    public class Choice
    { 
        public string ID { get; set; }
        public string Text { get; set; }
        public string Headword { get; set; }
        public bool RightAnswer { get; set; }

        /// <summary>
        /// Code that formats a Choice as a string gets its Text, which is null when the reply had
        /// no Text element.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }
    }

    /// <summary>
    /// QuestionPoolList
    /// </summary>
    public class QuestionPoolList
    {
        public List<QuestionPool> QuestionPools { get; set; }
    }

    /// <summary>
    /// QuestionPool
    /// </summary>
    public class QuestionPool
    {
        /// <summary>
        /// ClientUtil.GetRankData sends only this field; QPAlias and QPType are filled from
        /// replies.
        /// </summary>
        public string Name { get; set; }
        public string QPAlias { get; set; }
        public string QPType { get; set; }
    }

    /// <summary>
    /// RankingData
    /// </summary>
    public class RankingData
    {
        public string QuestionPool { get; set; }
        public List<Rank> Ranks { get; set; }
    }

    /// <summary>
    /// Rank
    /// </summary>
    public class Rank
    {
        public string Level { get; set; }
        /// <summary>
        /// Kept as a string, so any numeric use requires parsing.
        /// </summary>
        public string Score { get; set; }
        public string Text { get; set; }
    }

    /// <summary>
    /// Result utility
    /// </summary>
    public class ResultSet<T>
    {
        /// <summary>
        /// All three fields are set only by the constructor; no member changes them afterwards.
        /// </summary>
        private bool _ret;
        private string _error;
        private T _data;

        public ResultSet(bool result, string errorMsg, T data) 
        {
            _ret = result;
            _error = errorMsg;
            _data = data;   
        }

        public bool Success
        {
            get
            {
                return _ret;
            }
        }

        /// <summary>
        /// Can be null after a failed oral evaluation, when the reply had neither ErrorMessage nor
        /// Paras.
        /// </summary>
        public string ErrorMsg
        {
            get
            {
                return _error;
            }
        }

        public T Data
        {
            get
            {
                return _data;
            }
        }
    }
}
