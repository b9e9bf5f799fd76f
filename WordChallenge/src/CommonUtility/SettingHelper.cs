/*
 * Holds HTML fragment templates for the question, result, start and read-aloud pages as static
 * read-only composite format strings whose numbered {n} slots must all receive arguments, in
 * order, when formatted. Behaviour is wired through inline attributes: mouse events swap classes
 * such as normal_ba, hover_ba and press_ba, or add and remove hovered, through jQuery's $(this),
 * and clicks call page script functions by name. QuestionFormat has thirteen slots, {0} to {12};
 * {6} to {8} sit inside style="display:…" and so take CSS display values such as none.
 */
namespace WordChallenge.CommonUtility
{
    // 对DOM元素的id的管理放到这里
    class SettingHelper
    {  
        #region 问题页

        // 缩写：qs，问题，question
        public static readonly string QuestionFormat = "<div id=\"question-{0}\" class=\"question\"><div class=\"word-to-add\">{1}</div><div class=\"word-to-search\">{2}</div><div class=\"question-id\">{3}</div><div class=\"question-index\">{4}</div><div title=\"分享此题\" class=\"question-share normal_ba\"onmouseover=\"$(this).attr('class','question-share hover_ba');\"onmousedown=\"$(this).attr('class','question-share press_ba');\"onmouseup=\"$(this).attr('class','question-share hover_ba');\"onmouseout=\"$(this).attr('class','question-share normal_ba');\"onclick=\"ShareQuestion_onclick(this);\"></div><div title=\"去bing搜索\" class=\"question-bingsearch normal_ba\"onmouseover=\"$(this).attr('class','question-bingsearch hover_ba');\"onmousedown=\"$(this).attr('class','question-bingsearch press_ba');\"onmouseup=\"$(this).attr('class','question-bingsearch hover_ba');\"onmouseout=\"$(this).attr('class','question-bingsearch normal_ba');\"onclick=\"QuestionBingSearch_onclick(this);\"></div><div id=\"question-feedback\" class=\"question-feedback normal_ba\"title=\"题出错了，我要反馈\"onclick=\"QuestionFeedback_onclick(this);\"></div><div class=\"question-headword\">{5}</div><div class=\"question-pron\" style=\"display:{6};\"><div class=\"question-mp3 PlayAudio_N\" title=\"点击发音\" style=\"display:{7};\"onmouseover=\"$(this).attr('class','question-mp3').addClass('PlayAudio_H');playAudio_onclick(this);\"onmouseout=\"$(this).attr('class','question-mp3').addClass('PlayAudio_N');\"onmouseup=\"$(this).attr('class','question-mp3').addClass('PlayAudio_H');\"onmousedown=\"$(this).attr('class','question-mp3').addClass('PlayAudio_P');\"onclick=\"playAudio_onclick(this);\"></div><div class=\"question-phonetic\" lang=\"en\" style=\"display:{8};\">{9}</div><div class=\"question-media-signature\">{10}</div></div><div class=\"question-text\">{11}</div><div class=\"question-choices\">{12}</div></div>";

        // 缩写：qc，问题选项，question choice
        public static readonly string ChoiceFormat = "<div class=\"question-choice\"onmouseover=\"$(this).addClass('hovered');\"onmouseout=\"$(this).removeClass('hovered');\"onclick=\"questionChoice_onclick(this);\"><div class=\"question-choice-id\">{0}</div><div class=\"question-choice-answer\">{1}</div><div class=\"question-choice-index\">{2}</div><div class=\"question-choice-text\">{3}</div><div class=\"question-choice-mark\"></div></div>";

        #endregion

        #region 结果页

        // 缩写：brc， best result content
        public static readonly string BestResultContentFormat = "<div class=\"item-date\">{0}</div><div class=\"item-time\">{1}</div><div class=\"item-percent\">击败了全国{2}%的挑战者</div><div class=\"item-poolname\">{3}</div>";

        // 缩写：rri，recent result item
        public static readonly string RecentResultItemFormat = "<div class=\"recent-result-item {0}\"onmouseover=\"$(this).addClass('hovered');\"onmouseout=\"$(this).removeClass('hovered');\"><div class=\"item-pillar\" style=\"min-width:20px;width:{1}%;\"></div><div class=\"item-brief-txt\">{2}%</div><div class=\"item-txt\"><div class=\"item-date\">{3}</div><div class=\"item-time\">{4}</div><div class=\"item-percent\">击败了全国{5}%的挑战者</div><div class=\"item-poolname\">{6}</div></div></div>";

        #endregion

        #region 开始页

        /// <summary>
        /// Shown when the question pool list cannot be fetched; it has no {n} slots, and its button
        /// calls RefreshQuestionPoolList_onclick.
        /// </summary>
        public static readonly string QuestionPoolListGetFailFormat = "<div id=\"get-list-fail\">获取题库列表失败！请检查您的网络后重试。</div><div id=\"btn-refresh-list\"><div class=\"btn\" onclick=\"RefreshQuestionPoolList_onclick();\">刷新题库列表</div></div>";

        /// <summary>
        /// Slots: {0} extra class on the item, {1} name, {2} type, {3} alias, {4} best score, shown
        /// before a % sign. The mouseover first removes hovered from every .list-item, so only one
        /// item is highlighted at a time.
        /// </summary>
        public static readonly string QuestionPoolListItemFormat = "<div class=\"list-item {0}\"onmouseover=\"$('.list-item').removeClass('hovered');$(this).addClass('hovered');\" onmouseout=\"$(this).removeClass('hovered');\" onclick=\"QuestionPool_onclick(this);\" title=\"开始答题快捷键：Enter\" ><div class=\"list-item-up\"><div class=\"list-item-name\">{1}</div><div class=\"list-item-type\">{2}</div><div class=\"list-item-alias\">{3}</div></div><div class=\"list-item-down\"><div class=\"list-item-score-name\">最佳战绩</div><div class=\"list-item-score-value\">{4}%</div></div></div>";
        #endregion

        #region 跟读

        /// <summary>
        /// {0} completes the element id question-{0}, {1} is the id text, {2} the number shown
        /// inside 第…题, {3} the title and {4} the sentence text.
        /// </summary>
        public static readonly string QuestionFormat_PC = "<div id=\"question-{0}\" class=\"question\"><div class=\"question-id\">{1}</div><div class=\"question-index\">第{2}题</div><div class=\"question-title\">{3}</div><div class=\"question-text class\">{4}</div><div class=\"question-pron\"><div class=\"question-audio QuestionAudio_N\" title=\"点击朗读句子\" onmouseover=\"$(this).attr('class','question-audio QuestionAudio_H');\" onmouseout=\"$(this).attr('class','question-audio QuestionAudio_N');\" onmouseup=\"$(this).attr('class','question-audio QuestionAudio_H');\" onmousedown=\"$(this).attr('class','question-audio QuestionAudio_P');\" onclick=\"QuestionAudio_onclick(this);\" ></div></div><div class=\"question-result\"></div></div>";

        /// <summary>
        /// Has one slot, {0}, for the result text; the legend shows four levels as class names,
        /// excellent, good, fair and bad. Any literal { or } added to a template here must be
        /// written as {{ or }}, because composite formatting treats single braces as slots.
        /// </summary>
        public static readonly string QuestionResultFormat_PC = "<div class=\"question-result-title\">朗读结果：</div><div class=\"question-result-text\">{0}</div><div class=\"question-result-legend\"><div class=\"qrl-legend excellent\"><div class=\"qrl-legend-title\">优秀</div></div><div class=\"qrl-legend good\"><div class=\"qrl-legend-title\">良好</div></div><div class=\"qrl-legend fair\"><div class=\"qrl-legend-title\">一般</div></div><div class=\"qrl-legend bad\"><div class=\"qrl-legend-title\">较差</div></div></div><div class=\"question-result-pron\"><div class=\"question-audio QuestionAudio_N\" title=\"点击朗读句子\" onmouseover=\"$(this).attr('class','question-audio QuestionAudio_H');\" onmouseout=\"$(this).attr('class','question-audio QuestionAudio_N');\" onmouseup=\"$(this).attr('class','question-audio QuestionAudio_H');\" onmousedown=\"$(this).attr('class','question-audio QuestionAudio_P');\" onclick=\"QuestionAudio_onclick(this);\"></div></div><div class=\"question-result-score\"><div class=\"question-score-title\">本题得分：</div><div class=\"question-score-content\" onclick = \"QuestionScore_onclick(this);\" >80</div></div>";

        /// <summary>
        /// {0} is added to the class list after word, and {1} is the word text.
        /// </summary>
        public static readonly string QuesitonResultTextFormat_PC_Word = "<div title=\"点击朗读单词\" class=\"word {0}\">{1}</div>";

        /// <summary>
        /// Unlike the word template it carries no title tooltip; {0} is the text.
        /// </summary>
        public static readonly string QuesitonResultTextFormat_PC_UnWord = "<div class=\"unword\">{0}</div>";
        #endregion
    }
}
