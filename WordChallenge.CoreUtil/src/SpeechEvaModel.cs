using System;
using System.Collections.Generic;
using System.Linq;

namespace WordChallenge.CoreUtil
{
    /// <summary>
    /// The values are set explicitly, so reordering or adding members does not change the numbers
    /// of the existing ones.
    /// </summary>
    public enum AudioType
    {
        Wav = 0,
        Mp3 = 1,
        Wma = 2
    }

    // make it differ from old contract
    public class SentenceEvaRequest
    {
        /// <summary>
        /// Correlates the request with its result; only WAV audio is carried in this contract.
        /// </summary>
        public string Guid { get; set; }

        /// <summary>
        /// The WAV bytes are carried as Base64 text so they can travel inside a text message body.
        /// </summary>
        public string WavBase64 { get; set; }
    }

    /// <summary>
    /// Differs from SentenceEvaRequest by allowing any AudioType instead of WAV only.
    /// </summary>
    public class SentenceEvaRequestV2
    {
        public string Guid { get; set; }

        /// <summary>
        /// The audio bytes as Base64 text; their format is given by AuType, not by this field.
        /// </summary>
        public string AudioStreamBase64 { get; set; }

        /// <summary>
        /// Must match the actual encoding of AudioStreamBase64, because nothing else in this
        /// request identifies the format. When unset it is 0, which is Wav.
        /// </summary>
        public AudioType AuType { get; set; }
    }

    //Each service should have its argument
    /// <summary>
    /// Error pattern(dictation) service argument.
    /// </summary>
    public class ErrorPatternArg
    {
        /// <summary>
        /// wave audio.
        /// </summary>
        public List<byte[]> wave { get; set; }
        /// <summary>
        /// xml content.
        /// </summary>
        public List<string> xml { get; set; }
    }

    /// <summary>
    /// Evaluate service argument.
    /// </summary>
    public class EvaluationArg
    {
        /// <summary>
        /// Evaluation type.
        /// </summary>
        public string type { get; set; }
        /// <summary>
        /// wave audio.
        /// </summary>
        public byte[] wave { get; set; }
        /// <summary>
        /// Source Reference ID.
        /// </summary>
        public string ID { get; set; }
    }
    /// <summary>
    /// Service return value
    /// </summary>
    public class ServiceRecord
    {
        /// <summary>
        /// Service ouput
        /// </summary>
        public int Status { get; set; }
        /// <summary>
        /// Error Message
        /// </summary>
        public string ErrorMessage { get; set; }
        /// <summary>
        /// EvaluationOutcome
        /// </summary>
        public SentenceEO EvaluationOutcome { get; set; }
        /// <summary>
        /// Service Run time, ms as unit.
        /// </summary>
        public long ServiceRunTime { get; set; }
    }

    /// <summary>
    /// Generic Sentence.
    /// Model: Sentence, Sentence's element is Word
    /// </summary>
    /// <typeparam name="TWord"></typeparam>
    public class TSentence<TWord>
    {
        /// <summary>
        /// Words
        /// </summary>
        public TWord[] Words { get; set; }
    }

    /// <summary>
    /// English Output: Sentence
    /// </summary>
    public class SentenceEO : TSentence<WordEO>
    {
        /// <summary>
        /// Sentence-level pronunciation score.
        /// The score is within range (0.0, 5.0)
        /// </summary>
        public double PronunciationScore { get; set; }
        /// <summary>
        /// Sentence-level stress_and_intonation score
        /// The score is within range (0.0, 5.0)
        /// </summary>
        public double IntonationScore { get; set; }
    }

    /// <summary>
    /// Generic Word.
    /// Model: Word, Word's element is Syllable.
    /// </summary>
    /// <typeparam name="TSyllable"></typeparam>
    public class TWord<TSyllable>
    {
        /// <summary>
        /// Word Text.
        /// </summary>
        public string Text { get; set; }
        /// <summary>
        /// An array of syllabels in current word.
        /// </summary>
        public TSyllable[] Syllables { get; set; }
        /// <summary>
        /// start pitch sample point.
        /// </summary>
        public int StartBoundaryInPitch { get; set; }
        /// <summary>
        /// end pitch sample point..
        /// </summary>
        public int EndBoundaryInPitch { get; set; }
        /// <summary>
        /// start time
        /// </summary>
        public int StartTime { get; set; }
        /// <summary>
        /// end time.
        /// </summary>
        public int EndTime { get; set; }
    }

    /// <summary>
    /// English Output: Word
    /// </summary>
    public class WordEO : TWord<SyllableEO>
    {
        /// <summary>
        /// Evaluation score. The significant range is ( 0 , 5 )
        /// </summary>
        public double Score { get; set; }
    }

    /// <summary>
    /// Generic Syllables
    /// Model: Syllable, syllable's element is phone
    /// </summary>
    /// <typeparam name="TPhone"></typeparam>
    public class TSyllable<TPhone>
    {
        /// <summary>
        /// syllable
        /// </summary>
        public string Text { get; set; }
        /// <summary>
        /// An array of phones in current syllable
        /// </summary>
        public TPhone[] Phones { get; set; }
    }
    /// <summary>
    /// English Output: Syllable
    /// </summary>
    public class SyllableEO : TSyllable<PhoneEO>
    {
        /// <summary>
        /// Evaluation score. The significant range is ( 0.0 , 5.0 )
        /// </summary>
        public double Score { get; set; }
    }

    /// <summary>
    /// Phone for Input
    /// </summary>
    public class Phone
    {
        /// <summary>
        /// phone
        /// </summary>
        public string Text { get; set; }
        /// <summary>
        /// start time
        /// </summary>
        public int StartTime { get; set; }
        /// <summary>
        /// end time
        /// </summary>
        public int EndTime { get; set; }
    }
    /// <summary>
    /// English Output: Phone.
    /// </summary>
    public class PhoneEO : Phone
    {
        /// <summary>
        /// Evaluation Score. The significant range is ( 0.0 , 5.0 )
        /// </summary>
        public double Score { get; set; }
    }
}
